/*
 * Applies effects to a 16-bit WAV file: samples after a 44-byte header are read little-endian and
 * scaled to doubles, then modulated, mixed with noise and echoed, and finally written back over
 * the same bytes, so the header is kept.
 */
using System;
using System.IO;

namespace WaveDatei
{
    class Program
    {
        static void Main(string[] args)
        {
            // Datei laden
            var rawdata = File.ReadAllBytes(@"../../../test.wav");
            var data = new short[(rawdata.Length - 44) / 2]; //Annahme: 16 Bit, der WAV-Header ist immer 44 Byte lang
            var datafloat = new double[data.Length];
            for (int i = 0; i < data.Length; i++) //Bytes in Shorts konvertieren
                data[i] = (short)(rawdata[(2 * i) + 44] + (rawdata[(2 * i) + 45] << 8));

            //Bearbeiten
            for (int i = 0; i < data.Length; i++) //Werte auf Bereich -1 bis 1 normalisieren
                datafloat[i] = data[i] / (double)Int16.MaxValue;

            Random random = new Random();
            var phase = 0.0;
            for (int i = 0; i < datafloat.Length; i++)
            {
                var time = i / 44100.0;
                var frequency = 880 + (100 * Math.Sin(Math.PI * time));
                // Accumulating phase keeps the carrier continuous while its frequency sweeps
                // between 780 and 980 Hz.
                phase += 2 * Math.PI * frequency / 44100;
                var sig = Math.Sin(phase);
                datafloat[i] *= sig;
                // Noise is scaled by a 50 Hz sine at 44100 samples per second.
                datafloat[i] += 0.3 * (random.NextDouble() - 0.5) * Math.Sin(100 * Math.PI * i / 44100);
                if (i > 22000)
                    datafloat[i] += 0.3 * datafloat[i - 22000];
            }

            for (int i = 0; i < datafloat.Length; i++) //Werte zurueck auf short-Bereich
            {
                var val = datafloat[i];
                // Clamping keeps the cast in range: 1 becomes 32767.
                val = Math.Max(-1, Math.Min(1, val));
                data[i] = (short)(val * Int16.MaxValue);
            }

            for (int i = 0; i < data.Length; i++) //shorts wieder in Bytes kovertieren
            {
                rawdata[(2 * i) + 44] = (byte)(data[i] & 0xFF);
                rawdata[(2 * i) + 45] = (byte)(data[i] >> 8);
            }

            //speichern
            File.WriteAllBytes(@"../../../test_out.wav", rawdata);
        }
    }
}
