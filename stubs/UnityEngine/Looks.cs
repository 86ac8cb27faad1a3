/*
 * Stand-in for the engine's renderers, cameras, terrain and UI, not the engine itself: they keep
 * what is set on them, and a camera casts rays through a fixed screen.
 */
using System;
using System.Linq;

namespace UnityEngine
{
    public class Material
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Renderer : Component
    {
        public Material[] materials = { new Material() };
        /// <summary>
        /// This returns the shared first material, whereas Unity's Renderer.material hands back an
        /// instance of it for this renderer alone.
        /// </summary>
        public Material material { get { return materials[0]; } }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Color startColor, endColor;
        public Vector3[] positions = new Vector3[2];

        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Camera : Behaviour
    {
        public const float screenWidth = 800, screenHeight = 600;

        public static Camera main
        {
            // This takes the first enabled camera on an active object, in creation order. Unity's
            // Camera.main takes the first enabled camera tagged MainCamera.
            get { return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Camera>()).FirstOrDefault(c => c.enabled); }
        }

        // Through the pixel with a 60 degree vertical view.
        public Ray ScreenPointToRay(Vector3 pixel)
        {
            float scale = (float)Math.Tan(Math.PI / 6) / (screenHeight / 2);
            var local = new Vector3((pixel.x - screenWidth / 2) * scale, (pixel.y - screenHeight / 2) * scale, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
    }

    public class TerrainData
    {
        public Vector3 size;
        public int alphamapWidth, alphamapHeight;
        float[,,] map;

        // Indexed [y, x, layer].
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            var part = new float[height, width, map.GetLength(2)];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < map.GetLength(2); l++)
                        part[j, i, l] = map[y + j, x + i, l];
            return part;
        }

        public void SetAlphamaps(int x, int y, float[,,] part)
        {
            map = map ?? new float[alphamapHeight, alphamapWidth, part.GetLength(2)];
            for (int j = 0; j < part.GetLength(0); j++)
                for (int i = 0; i < part.GetLength(1); i++)
                    for (int l = 0; l < part.GetLength(2); l++)
                        map[y + j, x + i, l] = part[j, i, l];
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
