/*
 * Writes a 44-byte header plus 26000 samples to a temporary test.wav, runs the WaveDatei entry
 * point, then checks every 441st output sample against a recomputed swept sine with echo and
 * clipping.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace WaveDatei.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Reads sample i as a little-endian 16-bit value after the 44-byte header.
        /// </summary>
        static short Sample(byte[] wav, int i) => BitConverter.ToInt16(wav, 44 + (2 * i));

        [Fact]
        public void Main_ModulatesEchoesAndClipsTestWav()
        {
            // 44 header bytes, then 26000 samples of -32767 (bytes 01 80)
            var input = new byte[44 + (2 * 26000)];
            for (int i = 0; i < input.Length; i++)
                input[i] = i < 44 ? (byte)i : (byte)(i % 2 == 0 ? 0x01 : 0x80);
            var dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllBytes(Path.Combine(dir, "test.wav"), input);
            // Output is expected in dir, three levels above the working directory, so the
            // program's relative paths must resolve upward from here.
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(dir, "bin", "Debug", "net10.0")).FullName);

            Assembly.Load("WaveDatei").EntryPoint.Invoke(null, new object[] { new string[0] });

            var output = File.ReadAllBytes(Path.Combine(dir, "test_out.wav"));
            Assert.Equal(input.Length, output.Length);
            Assert.Equal(input[..44], output[..44]);
            var phase = 0.0;
            for (int i = 0; i < 26000; i++)
            {
                // Each step adds 2π·f/44100 for a frequency swept around 880 Hz; at i=0 that is
                // 2π·880/44100.
                phase += 2 * Math.PI * (880 + (100 * Math.Sin(Math.PI * (i / 44100.0)))) / 44100;
                if (i % 441 != 0) // the noise is zero only here
                    continue;
                var expected = -Math.Sin(phase);
                if (i > 22000) // at 22491 this passes 1 and is clipped
                    expected += 0.3 * Sample(output, i - 22000) / Int16.MaxValue;
                var clipped = (int)(Math.Clamp(expected, -1, 1) * Int16.MaxValue);
                Assert.InRange(Sample(output, i), clipped - 1, clipped + 1);
            }
        }
    }
}
