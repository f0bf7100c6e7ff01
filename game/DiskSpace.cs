/*
 * Reports the free bytes on the drive holding Unity's persistent data path, found by matching
 * drive names as path prefixes.
 */
using System.IO;
using UnityEngine;

public class DiskSpace {
    public static long FreeSpace {
        get {
            DriveInfo[] allDrives = DriveInfo.GetDrives();
            foreach (DriveInfo d in allDrives) {
                // The first drive in list order whose name starts the path is used.
                if (Application.persistentDataPath.StartsWith(d.Name))
                    return d.AvailableFreeSpace;
            }
            // -1 means no drive name matched.
            return -1;
        }
    }
}
