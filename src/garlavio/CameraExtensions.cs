using UnityEngine;

namespace garlavio
{
    public static class CameraExtensions
    {
        const float PixelsPerUnit = 100f;

        /// <summary>
        /// Sets the orthographic size so that an object of width x height pixels fills the given
        /// shares of the screen's width and height; a size of 0 is not matched.
        /// </summary>
        public static void MatchObjectBySize(this Camera camera, float width, float height, float widthShare, float heightShare)
        {
            float size = 0f;
            if (width > 0f)
            {
                size = Mathf.Max(size, width / PixelsPerUnit / widthShare / camera.aspect / 2f);
            }

            if (height > 0f)
            {
                size = Mathf.Max(size, height / PixelsPerUnit / heightShare / 2f);
            }

            if (size > 0f)
            {
                camera.orthographicSize = size;
            }
        }
    }
}
