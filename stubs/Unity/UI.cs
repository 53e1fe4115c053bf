// Stand-in for Unity's UI system (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// Text with a quad-per-character mesh and mesh effects, Image, Button, Toggle, InputField,
// VertexHelper and the pointer handler interfaces.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Provides just enough of Unity's UI for tests to inspect text meshes, run mesh effects and
    /// click buttons. UIVertex holds only position and color, where Unity's also carries normal,
    /// tangent and UV channels. Toggle and InputField have no events, so changing them notifies
    /// nothing.
    /// </summary>
    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public class PointerEventData { }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>
    /// Rebuilding the mesh lays one 10x20 quad per character ('\n' included), a line 20 lower
    /// than the one before, then runs every BaseMeshEffect on the object; the result stays in
    /// vertices (4 a quad).
    /// </summary>
    public class Text : Graphic
    {
        string _text = "";
        bool dirty = true;
        List<UIVertex> _vertices = new List<UIVertex>();

        public string text { get => _text; set { _text = value ?? ""; dirty = true; } }

        public List<UIVertex> vertices { get { Rebuild(); return _vertices; } }

        public void Rebuild()
        {
            if (!dirty) return;
            dirty = false;
            var vh = new VertexHelper();
            int line = 0, column = 0;
            foreach (char ch in _text)
            {
                float x = column * 10, y = -line * 20;
                vh.AddQuad(new Vector3(x, y, 0), new Vector3(x + 10, y, 0), new Vector3(x + 10, y - 20, 0), new Vector3(x, y - 20, 0));
                column++;
                if (ch == '\n') { line++; column = 0; }
            }
            foreach (BaseMeshEffect effect in gameObject.GetComponents<BaseMeshEffect>()) effect.ModifyMesh(vh);
            _vertices = vh.verts;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : UIBehaviour { }

    /// <summary>A click (Host.Tap reaches active objects only) invokes onClick, unless the Button is disabled.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only enabled is checked here; Unity's Button also refuses a click when the
            // Selectable is not interactable.
            if (enabled) onClick.Invoke();
        }
    }

    public class Toggle : Selectable { }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class VertexHelper
    {
        internal readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount => verts.Count;
        public int currentIndexCount => indices.Count;

        internal void AddQuad(params Vector3[] corners)
        {
            int start = verts.Count;
            foreach (Vector3 p in corners) verts.Add(new UIVertex { position = p, color = Color.white });
            indices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
        }

        /// <summary>Each quad as the triangles 0,1,2 and 2,3,0.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices) stream.Add(verts[i]);
        }

        public void SetUIVertex(UIVertex vertex, int i) => verts[i] = vertex;
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
