// Stand-in for the game engine's built-in components (UnityEngine): renderers and materials,
// cameras, GUI text, sounds and box colliders with the raycast against them. Nothing is drawn:
// the host's `show` reads what would be.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Material : Object
    {
        private Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();

        public Texture mainTexture { get; set; }
        public Color color { get; set; }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            textureScales[propertyName] = scale;
        }

        public Vector2 GetTextureScale(string propertyName)
        {
            return textureScales.ContainsKey(propertyName) ? textureScales[propertyName] : new Vector2(1, 1);
        }

        internal Material Copy()
        {
            Material copy = (Material)MemberwiseClone();
            copy.textureScales = new Dictionary<string, Vector2>(textureScales);
            return copy;
        }
    }

    /// <summary>
    /// Each renderer has its own material; a clone gets a copy.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();

        internal override Component Copy()
        {
            Renderer copy = (Renderer)base.Copy();
            copy.material = material.Copy();
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public enum TextAnchor
    {
        LowerRight
    }

    public enum TextAlignment
    {
        Right
    }

    public enum FontStyle
    {
        Bold
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; } = string.Empty;
        public Material material { get; set; } = new Material();
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public FontStyle fontStyle { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public void Play()
        {
            Engine.Print("audio", name);
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin;
        public Vector3 direction;
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    /// <summary>
    /// A camera at its position looks along +z with a vertical view of 90 degrees.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; }

        /// <summary>
        /// The enabled camera on an active object tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                return Engine.SceneObjects()
                    .Where(obj => obj.tag == "MainCamera" && obj.activeInHierarchy && obj.camera != null && obj.camera.enabled)
                    .Select(obj => obj.camera)
                    .FirstOrDefault();
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float halfHeight = Screen.height / 2.0F;
            return new Ray(transform.position, new Vector3((position.x - Screen.width / 2.0F) / halfHeight, (position.y - halfHeight) / halfHeight, 1));
        }
    }

    /// <summary>
    /// An axis-aligned box of that size around its object's position.
    /// </summary>
    public class BoxCollider : Component
    {
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// How far along the ray the box starts, or null when the ray misses it.
        /// </summary>
        internal float? Distance(Ray ray)
        {
            float near = 0.0F;
            float far = float.MaxValue;

            for (int axis = 0; axis < 3; axis++)
            {
                float min = transform.position[axis] - size[axis] / 2;
                float max = transform.position[axis] + size[axis] / 2;

                if (Math.Abs(ray.direction[axis]) < 1e-6F)
                {
                    if (ray.origin[axis] < min || ray.origin[axis] > max)
                    {
                        return null;
                    }

                    continue;
                }

                float toMin = (min - ray.origin[axis]) / ray.direction[axis];
                float toMax = (max - ray.origin[axis]) / ray.direction[axis];
                near = Math.Max(near, Math.Min(toMin, toMax));
                far = Math.Min(far, Math.Max(toMin, toMax));
            }

            return near <= far ? near : (float?)null;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest active box collider within the distance whose layer is in the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float nearest = distance;

            foreach (GameObject obj in Engine.SceneObjects().Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0))
            {
                BoxCollider collider = obj.GetComponent<BoxCollider>();
                float? hitDistance = collider == null ? null : collider.Distance(ray);

                if (hitDistance <= nearest)
                {
                    nearest = hitDistance.Value;
                    hitInfo.transform = obj.transform;
                }
            }

            return hitInfo.transform != null;
        }
    }
}
