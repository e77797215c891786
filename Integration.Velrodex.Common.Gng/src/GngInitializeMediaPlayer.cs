/*
 * Tracks in a static flag whether the media player is initialized: Initialize sets it only if
 * unset, and DeInitialize clears it only if set.
 */
using System;

namespace Integration.Velrodex.Common.Gng
{
    internal static class GngInitializeMediaPlayer
    {
        private static bool _initialized = false;

        public static void Initialize(IntPtr handle)
        {
            if (_initialized == false)
            {
                _initialized = true;
            }
        }

        public static void DeInitialize()
        {
            if (_initialized == true)
            {
                _initialized = false;
            }
        }
    }
}
