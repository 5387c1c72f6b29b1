/*
 * Builds the launch scene's objects in code: a UI canvas, an event system, a sound manager holding
 * three named clips, and the UmengManager and LaunchHelper objects. Each clip is read through
 * AssetFiles.Read, which is also handed a silent WAV that BlankWav generates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

namespace OpelBook.Example
{
    /// <summary>
    /// The launch scene's objects, as the player builds them from the scene file.
    /// </summary>
    public static class LaunchScene
    {
        public static void Build()
        {
            new GameObject("UICanvas", typeof(RectTransform));
            new GameObject("EventSystem", typeof(EventSystem));
            var sound = new GameObject("SoundManager");
            var sounds = new List<SoundInfo>();
            // Each name is read as its .wav file, e.g. "click.wav", and each gets a fresh
            // 0.2-second blank.
            foreach (var name in new[] { "click", "cut", "turn" })
            {
                sounds.Add(new SoundInfo(name, (AudioClip)AssetFiles.Read(name + ".wav", BlankWav(0.2f))));
            }
            sound.AddComponent<SoundManager>().SoundDatas = sounds;
            new GameObject("UmengManager", typeof(UmengManager));
            new GameObject("LaunchHelper", typeof(LaunchHelper));
        }

        // Silent 8 kHz mono 8-bit clip: the blank placeholder for the scene's sounds.
        static byte[] BlankWav(float seconds)
        {
            // 8000 samples per second for 0.2 seconds gives 1600 samples, one byte each in 8-bit
            // mono.
            int samples = (int)(8000 * seconds);
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            // The RIFF size is 36 plus the data length. The 36 bytes are the 4-byte WAVE tag, the
            // 24-byte fmt chunk and the 8-byte data header. BinaryWriter writes the ints
            // little-endian, as WAV needs.
            w.Write("RIFF".ToCharArray()); w.Write(36 + samples); w.Write("WAVEfmt ".ToCharArray());
            // The fmt chunk is size 16, PCM (1), one channel, 8000 Hz, and a byte rate of 8000,
            // which is 8000 Hz × 1 channel × 1 byte.
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000);
            w.Write((short)1); w.Write((short)8); w.Write("data".ToCharArray()); w.Write(samples);
            w.Write(new byte[samples]);
            return stream.ToArray();
        }
    }
}
