/*
 * Holds an array of Photo objects, exposed by count and by zero-based index, along with a
 * random-number generator created in the constructor.
 */
using System;
using Android.Graphics;
using Android.Media;
using System.Net.Http;
using Android.Util;

namespace FenviLix.Droid
{
    public class PhotoAlbum
    {
        private Photo[] mPhotos = null;
        private Random mRandom;

        public PhotoAlbum()
        {
            mRandom = new Random();
        }

        public int NumPhotos
        {
            get { return mPhotos.Length; }
        }

        public Photo this[int i]
        {
            get { return mPhotos[i]; }
        }
    }
}
