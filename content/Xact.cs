using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ContentBuilder
{
    /// <summary>
    /// Writes placeholder XACT files: global settings (.xgs), an in-memory wave bank (.xwb)
    /// with one short silent wave, and a sound bank (.xsb) whose cues loop that wave in the
    /// "Music" category. The layouts are the ones MonoGame's AudioEngine, WaveBank and
    /// SoundBank read (format versions 42, 46 and 43, as XNA 4.0's XACT writes them).
    /// </summary>
    static class Xact
    {
        /// <summary>
        /// The bank names. The sound bank refers to the wave bank by this name, and the game
        /// opens the files by the same names.
        /// </summary>
        public const string WaveBankName = "Wave Bank";
        public const string SoundBankName = "Sound Bank";

        const byte ZeroDecibels = 0xB4;
        const int SampleRate = 22050;
        const int SampleCount = 2205;
        const int Unused = -1;

        /// <summary>
        /// The default XACT categories. Sounds refer to a category by its index.
        /// </summary>
        static readonly string[] categories = { "Global", "Default", "Music" };
        const int MusicCategory = 2;

        /// <summary>
        /// The reserved variables every XACT project has (flags, initial, minimum, maximum).
        /// MonoGame needs none of them, but Cue.Apply3D looks up Distance and OrientationAngle.
        /// </summary>
        static readonly string[] variableNames =
        {
            "NumCueInstances", "AttackTime", "ReleaseTime", "OrientationAngle",
            "DopplerPitchScalar", "SpeedOfSound", "Distance",
        };
        static readonly float[,] variables =
        {
            { 0x0F, 0f, 0f, 1024f },
            { 0x0F, 0f, 0f, 15000f },
            { 0x0F, 0f, 0f, 15000f },
            { 0x0D, 0f, -180f, 180f },
            { 0x0D, 1f, 0f, 4f },
            { 0x09, 343.5f, 0f, 1000000f },
            { 0x0D, 0f, 0f, 1000000f },
        };

        /// <summary>
        /// Writes engineName.xgs, "Wave Bank.xwb" and "Sound Bank.xsb" into contentDir, with
        /// one looping music cue for each name.
        /// </summary>
        public static void Write(string contentDir, string engineName, IEnumerable<string> musicCues)
        {
            List<string> cues = new List<string>(musicCues);
            if (cues.Count == 0 || cues.Count != new HashSet<string>(cues).Count || cues.Contains(""))
                throw new ArgumentException("The cue names must be distinct and non-empty.", "musicCues");

            Directory.CreateDirectory(contentDir);
            File.WriteAllBytes(Path.Combine(contentDir, engineName + ".xgs"), GlobalSettings());
            File.WriteAllBytes(Path.Combine(contentDir, WaveBankName + ".xwb"), WaveBank());
            File.WriteAllBytes(Path.Combine(contentDir, SoundBankName + ".xsb"), SoundBank(cues));
        }

        /// <summary>
        /// Header (77 bytes), categories (10 bytes each), variables (13 bytes each), then the
        /// category names and the variable names, NUL-terminated. No RPC curves or DSP presets.
        /// </summary>
        static byte[] GlobalSettings()
        {
            int numVars = variableNames.Length;
            int categoriesOffset = 77;
            int variablesOffset = categoriesOffset + categories.Length * 10;
            int categoryNamesOffset = variablesOffset + numVars * 13;
            int variableNamesOffset = categoryNamesOffset + NamesLength(categories);

            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            w.Write(0x46534758u);                   // "XGSF"
            w.Write((ushort)46);                    // tool version
            w.Write((ushort)42);                    // format version
            w.Write((ushort)0);                     // CRC, not checked
            w.Write(0L);                            // last modified
            w.Write((byte)3);                       // platform, as XACT writes it
            w.Write((ushort)categories.Length);
            w.Write((ushort)numVars);
            w.Write((ushort)0);
            w.Write((ushort)0);
            w.Write((ushort)0);                     // RPC curves
            w.Write((ushort)0);                     // DSP presets
            w.Write((ushort)0);                     // DSP parameters
            w.Write(categoriesOffset);
            w.Write(variablesOffset);
            w.Write(Unused);
            w.Write(Unused);                        // category name index
            w.Write(Unused);
            w.Write(Unused);                        // variable name index
            w.Write(categoryNamesOffset);
            w.Write(variableNamesOffset);
            w.Write(Unused);                        // RPC curves
            w.Write(Unused);                        // DSP presets
            w.Write(Unused);                        // DSP parameters
            Expect(w, categoriesOffset);

            for (int i = 0; i < categories.Length; i++)
            {
                w.Write((byte)0xFF);                // max instances: unlimited
                w.Write((ushort)0);                 // fade in, ms
                w.Write((ushort)0);                 // fade out, ms
                w.Write((byte)0);                   // instance behaviour and crossfade type
                w.Write((ushort)(i == 0 ? 0xFFFF : 0)); // parent: Global
                w.Write(ZeroDecibels);
                w.Write((byte)(i == MusicCategory ? 0x03 : 0x02)); // public, background music
            }
            Expect(w, variablesOffset);

            for (int i = 0; i < numVars; i++)
            {
                w.Write((byte)variables[i, 0]);
                w.Write(variables[i, 1]);
                w.Write(variables[i, 2]);
                w.Write(variables[i, 3]);
            }
            Expect(w, categoryNamesOffset);

            WriteNames(w, categories);
            Expect(w, variableNamesOffset);
            WriteNames(w, variableNames);
            return stream.ToArray();
        }

        /// <summary>
        /// Version 46 in-memory bank: header with five (offset, length) segments (52 bytes),
        /// bank data (96 bytes), one 24-byte entry, then the 16-bit mono PCM data.
        /// </summary>
        static byte[] WaveBank()
        {
            int bankDataOffset = 52;
            int entriesOffset = bankDataOffset + 96;
            int dataOffset = entriesOffset + 24;
            int dataLength = SampleCount * 2;

            // Codec 0 (PCM), channels, rate, block align, and bit 31 for 16 bits per sample.
            uint format = (1u << 2) | ((uint)SampleRate << 5) | (2u << 23) | (1u << 31);

            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            w.Write(Encoding.ASCII.GetBytes("WBND"));
            w.Write(46);                            // version
            w.Write(44);                            // header version
            w.Write(bankDataOffset);
            w.Write(96);
            w.Write(entriesOffset);
            w.Write(24);
            w.Write(dataOffset);                    // seek tables: none
            w.Write(0);
            w.Write(0);                             // entry names: none
            w.Write(0);
            w.Write(dataOffset);                    // wave data
            w.Write(dataLength);
            Expect(w, bankDataOffset);

            w.Write(0);                             // flags: in-memory, not compact
            w.Write(1);                             // entry count
            WriteName64(w, WaveBankName);
            w.Write(24);                            // entry size
            w.Write(64);                            // entry name size
            w.Write(4);                             // alignment
            w.Write(0);                             // compact format
            w.Write(0L);                            // build time
            Expect(w, entriesOffset);

            w.Write(SampleCount << 4);              // duration in samples, flags in the low 4 bits
            w.Write(format);
            w.Write(0);                             // offset into the wave data
            w.Write(dataLength);
            w.Write(0);                             // loop start
            w.Write(0);                             // loop length
            Expect(w, dataOffset);

            w.Write(new byte[dataLength]);
            return stream.ToArray();
        }

        /// <summary>
        /// Header (74 bytes), sound bank name and wave bank name (64 bytes each), one complex
        /// sound (36 bytes) shared by every cue, one 5-byte simple cue per name, then the cue
        /// names, NUL-terminated. The sound has one clip with one play-wave event that loops
        /// wave 0 of wave bank 0 forever (loop count 255).
        /// </summary>
        static byte[] SoundBank(List<string> cues)
        {
            int waveBankNamesOffset = 74 + 64;
            int soundOffset = waveBankNamesOffset + 64;
            int eventsOffset = soundOffset + 19;
            int cuesOffset = soundOffset + 36;
            int cueNamesOffset = cuesOffset + cues.Count * 5;
            int cueNamesLength = NamesLength(cues);

            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            w.Write(0x4B424453u);                   // "SDBK"
            w.Write((ushort)46);                    // tool version
            w.Write((ushort)43);                    // format version
            w.Write((ushort)0);                     // CRC, not checked
            w.Write(0L);                            // last modified
            w.Write((byte)1);                       // platform, as XACT writes it
            w.Write((ushort)cues.Count);            // simple cues
            w.Write((ushort)0);                     // complex cues
            w.Write((ushort)0);
            w.Write((ushort)cues.Count);            // all cues
            w.Write((byte)1);                       // wave banks
            w.Write((ushort)1);                     // sounds
            w.Write((ushort)cueNamesLength);
            w.Write((ushort)0);
            w.Write(cuesOffset);
            w.Write(Unused);                        // complex cues
            w.Write(cueNamesOffset);
            w.Write(Unused);
            w.Write(Unused);                        // variation tables
            w.Write(Unused);
            w.Write(waveBankNamesOffset);
            w.Write(Unused);                        // cue name hash table
            w.Write(Unused);                        // cue name hash values
            w.Write(soundOffset);
            WriteName64(w, SoundBankName);
            Expect(w, waveBankNamesOffset);

            WriteName64(w, WaveBankName);
            Expect(w, soundOffset);

            w.Write((byte)0x01);                    // complex, no RPC, no DSP
            w.Write((ushort)MusicCategory);
            w.Write(ZeroDecibels);
            w.Write((short)0);                      // pitch
            w.Write((byte)0);                       // priority
            w.Write((ushort)36);                    // size of the sound with its clip and event
            w.Write((byte)1);                       // clips

            w.Write(ZeroDecibels);                  // clip volume
            w.Write(eventsOffset);
            w.Write((ushort)0);                     // filter off
            w.Write((ushort)0);                     // filter frequency
            Expect(w, eventsOffset);

            w.Write((byte)1);                       // events
            w.Write(0x20000001u);                   // play wave (1) at time 0; high bits as XACT writes them
            w.Write((ushort)0);                     // random offset
            w.Write((byte)0xFF);
            w.Write((byte)0);                       // event flags
            w.Write((ushort)0);                     // track
            w.Write((byte)0);                       // wave bank
            w.Write((byte)0xFF);                    // loop count: forever
            w.Write((ushort)0);                     // pan angle
            w.Write((ushort)0);                     // pan arc
            Expect(w, cuesOffset);

            for (int i = 0; i < cues.Count; i++)
            {
                w.Write((byte)0);                   // flags
                w.Write(soundOffset);
            }
            Expect(w, cueNamesOffset);

            WriteNames(w, cues);
            return stream.ToArray();
        }

        static int NamesLength(IList<string> names)
        {
            int length = 0;
            foreach (string name in names)
                length += Encoding.ASCII.GetByteCount(name) + 1;
            return length;
        }

        static void WriteNames(BinaryWriter w, IList<string> names)
        {
            foreach (string name in names)
            {
                w.Write(Encoding.ASCII.GetBytes(name));
                w.Write((byte)0);
            }
        }

        static void WriteName64(BinaryWriter w, string name)
        {
            byte[] bytes = new byte[64];
            Encoding.ASCII.GetBytes(name, 0, name.Length, bytes, 0);
            w.Write(bytes);
        }

        /// <summary>
        /// Guards the offsets computed up front against what was actually written.
        /// </summary>
        static void Expect(BinaryWriter w, int offset)
        {
            w.Flush();
            if (w.BaseStream.Position != offset)
                throw new InvalidOperationException("XACT layout error at " + w.BaseStream.Position + ", expected " + offset + ".");
        }
    }
}
