// Stand-in for Grasshopper's editor types (Grasshopper.GUI, Grasshopper.GUI.Canvas): there is no editor window. The
// canvas holds the document a host shows and runs "invoked" work on Rhino's UI thread (at once when on it); the editor
// holds its main menu (a Windows Forms menu strip); menu text boxes and custom items keep their values; drawing draws
// nothing.
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.Kernel;

namespace Grasshopper.GUI.Canvas
{
  public enum GH_CanvasChannel { Wires = 10, Objects = 20 }
  public enum GH_ObjectResponse { Ignore = 0, Handled = 3 }
  public enum GH_Palette { Normal = 0 }

  /// <summary>A rounded box with text as the canvas draws it; with no canvas, rendering draws nothing.</summary>
  public class GH_Capsule : IDisposable
  {
    GH_Capsule(RectangleF box, string text) { Box = box; Text = text; }
    public RectangleF Box { get; }
    public string Text { get; }
    public static GH_Capsule CreateTextCapsule(RectangleF box, RectangleF textbox, GH_Palette palette, string text, Font font, int radius, int highlight) => new GH_Capsule(box, text);
    public void Render(Graphics graphics, bool selected, bool locked, bool hidden) { }
    public void Dispose() { }
  }

  public class GH_Viewport
  {
    public PointF Tx { get; set; }
    public float Zoom { get; set; } = 1f;
    public RectangleF VisibleRegion { get; set; } = new RectangleF(0, 0, 1000, 800);
    public PointF MidPoint => new PointF(VisibleRegion.X + VisibleRegion.Width / 2, VisibleRegion.Y + VisibleRegion.Height / 2);
    /// <summary>Control coordinates to canvas coordinates.</summary>
    public void Unproject(ref PointF pt) => pt = new PointF(pt.X / Zoom - Tx.X, pt.Y / Zoom - Tx.Y);
  }

  public class GH_Canvas : IWin32Window
  {
    GH_Document m_document;
    public GH_Document Document
    {
      get => m_document;
      set { var old = m_document; m_document = value; if (old != value) DocumentChanged?.Invoke(this, new GH_CanvasDocumentChangedEventArgs(old, value)); }
    }
    public GH_Viewport Viewport { get; } = new GH_Viewport();
    public IntPtr Handle => IntPtr.Zero;
    public int RegenCount { get; private set; }
    public void ScheduleRegen(int delay) => RegenCount++;
    public void Refresh() => RegenCount++;
    public void Invalidate(Rectangle rc) => RegenCount++;
    public Point PointToClient(Point p) => p;
    public IAsyncResult BeginInvoke(Delegate method) => BeginInvoke(method, new object[0]);
    public IAsyncResult BeginInvoke(Delegate method, params object[] args)
    {
      var tcs = new System.Threading.Tasks.TaskCompletionSource<object>();
      Rhino.RhinoApp.InvokeOnUiThread((Action)(() => { try { tcs.SetResult(method.DynamicInvoke(args)); } catch (Exception e) { tcs.SetException(e); } }));
      return tcs.Task;
    }
    public event EventHandler<GH_CanvasDocumentChangedEventArgs> DocumentChanged;
  }

  public class GH_CanvasDocumentChangedEventArgs : EventArgs
  {
    public GH_CanvasDocumentChangedEventArgs(GH_Document oldDocument, GH_Document newDocument) { OldDocument = oldDocument; NewDocument = newDocument; }
    public GH_Document OldDocument { get; }
    public GH_Document NewDocument { get; }
  }
}

namespace Grasshopper.GUI
{
  public class GH_CanvasMouseEvent : EventArgs
  {
    public GH_CanvasMouseEvent(PointF canvasLocation, MouseButtons button) { CanvasLocation = canvasLocation; Button = button; }
    public PointF CanvasLocation { get; }
    public MouseButtons Button { get; }
  }

  /// <summary>The editor: holds the main menu strip (no window).</summary>
  public class GH_DocumentEditor : IWin32Window
  {
    /// <summary>The editor with its main menu.</summary>
    public GH_DocumentEditor() { MainMenuStrip = new MenuStrip(); MainMenuStrip.CreateControl(); }
    public MenuStrip MainMenuStrip { get; set; }
    public IntPtr Handle => IntPtr.Zero;
    public void FadeIn() { }
  }

  public class GH_TooltipDisplayEventArgs : EventArgs
  {
    public string Title { get; set; }
    public string Text { get; set; }
  }

  /// <summary>A text field in a menu: a ToolStripTextBox whose key and text events reach the handlers.</summary>
  public class GH_MenuTextBox
  {
    public delegate void KeyDownEventHandler(GH_MenuTextBox sender, KeyEventArgs e);
    public delegate void TextChangedEventHandler(GH_MenuTextBox sender, string text);
    public GH_MenuTextBox(ToolStrip menu, string text, bool lockOnFocus)
    {
      Menu = menu; OriginalText = text;
      TextBoxItem = new ToolStripTextBox { Text = text };
      TextBoxItem.KeyDown += (s, e) => KeyDownHandler?.Invoke(this, e);
      TextBoxItem.TextChanged += (s, e) => TextChangedHandler?.Invoke(this, TextBoxItem.Text);
    }
    public ToolStrip Menu { get; }
    public ToolStripTextBox TextBoxItem { get; }
    public KeyDownEventHandler KeyDownHandler { get; set; }
    public TextChangedEventHandler TextChangedHandler { get; set; }
    public string Text { get => TextBoxItem.Text; set => TextBoxItem.Text = value; }
    public string OriginalText { get; set; }
  }

  /// <summary>A custom control in a menu.</summary>
  public class GH_MenuCustomControl
  {
    public delegate void KeyDownEventHandler(GH_MenuCustomControl sender, KeyEventArgs e);
    public GH_MenuCustomControl(ToolStrip menu, Control control, bool lockOnFocus) { Menu = menu; Control = control; }
    public ToolStrip Menu { get; }
    public Control Control { get; }
    /// <summary>Closes the menu the control is in and the menus it drops down from.</summary>
    public void CloseEntireMenuStructure()
    {
      for (var menu = Menu as ToolStripDropDown; menu != null; menu = menu.OwnerItem?.Owner as ToolStripDropDown)
        menu.Close();
    }
  }

  /// <summary>A text editor of a data tree's items, one item a line (branches separated by an empty line).</summary>
  public class GH_MultilineGooEditor : TextBox
  {
    public GH_MultilineGooEditor() { Multiline = true; }
    public void SetDataTree<T>(Grasshopper.Kernel.Data.GH_Structure<T> tree) where T : Grasshopper.Kernel.Types.IGH_Goo
    {
      Text = string.Join("\r\n\r\n", tree.Branches.Select(b => string.Join("\r\n", b.Select(x => x?.ToString() ?? string.Empty))));
    }
    /// <summary>The lines as items of type T (each cast from its text), a branch per block of lines.</summary>
    public Grasshopper.Kernel.Data.GH_Structure<T> GetDataTree<T>() where T : Grasshopper.Kernel.Types.IGH_Goo
    {
      var tree = new Grasshopper.Kernel.Data.GH_Structure<T>();
      var blocks = Text.Replace("\r\n", "\n").Split(new[] { "\n\n" }, StringSplitOptions.None);
      for (var i = 0; i < blocks.Length; i++)
      {
        var path = new Grasshopper.Kernel.Data.GH_Path(i);
        tree.EnsurePath(path);
        foreach (var line in blocks[i].Split('\n').Where(l => l.Length > 0))
        {
          var goo = (T)Activator.CreateInstance(typeof(T));
          if (goo.CastFrom(line)) tree.Append(goo, path);
        }
      }
      return tree;
    }
  }
}

// Namespaces the project imports without using any of their types.
namespace Grasshopper.GUI.Gradient { internal static class NamespaceAnchor { } }
namespace Grasshopper.GUI.HTML { internal static class NamespaceAnchor { } }
namespace Grasshopper.GUI.Codeblocks { internal static class NamespaceAnchor { } }
namespace Grasshopper.Kernel.Parameters.Hints { internal static class NamespaceAnchor { } }
namespace Grasshopper.Kernel.Types.Transforms { internal static class NamespaceAnchor { } }

namespace Grasshopper.Kernel
{
  public static class GH_FontServer
  {
    public static Font NewFont(FontFamily family, float emSize, FontStyle style) => new Font(family, emSize, style);
  }
}

namespace Grasshopper.Getters
{
  /// <summary>Asks for a plane in Rhino: the host's script answers with a Plane (or a Point3d, giving a world-XY plane there).</summary>
  public static class GH_PlaneGetter
  {
    public static Kernel.Types.GH_Plane GetPlane()
    {
      var a = Rhino.Runtime.HostScript.Next("Plane");
      if (a is Rhino.Geometry.Plane p) return new Kernel.Types.GH_Plane(p);
      if (a is Rhino.Geometry.Point3d o) return new Kernel.Types.GH_Plane(new Rhino.Geometry.Plane(o, Rhino.Geometry.Vector3d.XAxis, Rhino.Geometry.Vector3d.YAxis));
      return null;
    }
  }
}
