// Stands in for what the sign-in services keep on the device about its player: an id and a key of
// the device's own, made at the first sign-in and kept in the data folder (EngineLoop.DataFolder, the
// app's data on a phone), so one data folder is one player and a second folder a second player.
using System;
using System.IO;
using UnityEngine;

namespace AndroidPlugins
{
    static class DevicePlayer
    {
        // the player's id (first line of the file) and the key it signs in with (second line)
        public static string Id { get { return Read()[0]; } }
        public static string Key { get { return Read()[1]; } }

        static string[] Read()
        {
            string path = Path.Combine(EngineLoop.DataFolder, "DevicePlayer.txt");
            if (File.Exists(path)) return File.ReadAllLines(path);
            string[] made = { Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N") };
            Directory.CreateDirectory(EngineLoop.DataFolder);
            File.WriteAllLines(path, made);
            return made;
        }
    }
}
