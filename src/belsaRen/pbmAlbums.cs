/*
 * Holds one album or folder of a service as plain public fields, plus a small counter object. The
 * first constructor sets the name, id, straight path, folder flag and node id. The second
 * constructor chains to the first with an empty node id and then sets the folder location.
 * albumPath starts as an empty list that neither constructor fills.
 */
using System;
using System.Collections;

namespace DravoTia.belsaRen
{
    public class pbmAlbums
    {
        public string albumName;
        public string albumId;
        public string albumPathStraight;
        public ArrayList albumPath = new ArrayList();
        public bool isFolder;
        public string nodeId;
        public string folderLocation;

        public pbmAlbums(string albumNameL, string albumIdL, string albumPathStraightL, string isRootL, bool isFolderL, string nodeIdL)
        {
            albumName = albumNameL;
            albumId = albumIdL;
            albumPathStraight = albumPathStraightL;
            isFolder = isFolderL;
            nodeId = nodeIdL;
        }

        public pbmAlbums(string albumNameL, string albumIdL, string albumPathStraightL, string isRootL, string folderLocationL, bool isFolderL)
            : this(albumNameL, albumIdL, albumPathStraightL, isRootL, isFolderL, "")
        {
            folderLocation = folderLocationL;
        }
    }

    public class pbmAlbumPusher
    {
        public int assign = 1;
    }
}
