/*
 * Stores a version number and a string-to-int map, and reads or writes them as a binary file. The
 * file holds an int32 version, an int32 entry count, then each entry as a length-prefixed string
 * key followed by an int32 value.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace versionControl {
    public class VersionData {
        public int version;
        public Dictionary<string, int> dic = new Dictionary<string, int> ();

        public VersionData () {
        }

        public static VersionData LoadFromFile (string _path) {
            // Reading must follow the exact order SaveToFile writes. A missing file or short data
            // throws, and a repeated key throws from Dictionary.Add.
            using (FileStream fs = new FileStream (_path, FileMode.Open)) {
                VersionData data = new VersionData ();
                using (BinaryReader br = new BinaryReader (fs)) {
                    data.version = br.ReadInt32 ();
                    int count = br.ReadInt32 ();
                    for (int i = 0; i < count; i++) {
                        string k = br.ReadString ();
                        int v = br.ReadInt32 ();
                        data.dic.Add (k, v);
                    }
                }
                return data;
            }
        }

        public static void SaveToFile (string _path, VersionData _data) {
            FileInfo fi = new FileInfo (_path);
            DirectoryInfo di = fi.Directory;
            // Creates the parent folder first, since FileStream cannot create missing directories.
            if (!di.Exists) {
                di.Create ();
            }
            using (FileStream fs = new FileStream (_path, FileMode.OpenOrCreate)) {
                using (BinaryWriter bw = new BinaryWriter (fs)) {
                    bw.Write (_data.version);
                    bw.Write (_data.dic.Count);
                    foreach (var kv in _data.dic) {
                        bw.Write (kv.Key);
                        bw.Write (kv.Value);
                    }
                }
            }
        }
    }
}
