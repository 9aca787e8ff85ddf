// Stand-in for the display Grasshopper's editor window is shown on. Under Mono, Windows Forms makes every control
// through a windowing driver, by default X11's, which needs an X display; on a machine without one (a CI machine) no
// menu or menu item can be made. When Grasshopper is loaded under Mono without an X display, this gives Windows Forms
// (through its MONO_MWF_DRIVER setting, before Windows Forms starts) a driver that keeps each window as a record
// (bounds, visibility, parent) and runs work invoked on a control at once on the calling thread: menus, menu items and
// the editor's main menu are then real Windows Forms objects that hold their items, text and handlers, and nothing is
// drawn. The driver is a subclass of Mono's own XplatUIDriver, emitted once into the temporary folder.
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace System.Runtime.CompilerServices
{
  [AttributeUsage(AttributeTargets.Method, Inherited = false)]
  internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Grasshopper.GUI
{
  /// <summary>The windows of the display stand-in; the emitted driver calls these members.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public static class HeadlessDisplay
  {
    class Window { public int X, Y, Width, Height; public bool Visible; public IntPtr Parent; }

    static readonly ConcurrentDictionary<IntPtr, Window> s_windows = new ConcurrentDictionary<IntPtr, Window>();
    static long s_lastHandle = 0x1000;

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Install()
    {
      try
      {
        var mono = Type.GetType("Mono.Runtime") != null;
        if (!mono || Environment.OSVersion.Platform == PlatformID.Win32NT
          || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY"))
          || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MONO_MWF_DRIVER")))
          return;
        Environment.SetEnvironmentVariable("MONO_MWF_DRIVER", Driver());
      }
      catch (Exception e)
      {
        Console.Error.WriteLine("Grasshopper stand-in: no headless Windows Forms driver: " + e.Message);
      }
    }

    const string DriverName = "GrasshopperHeadlessDriver";

    /// <summary>
    /// The driver assembly for this Mono's Windows Forms and this stand-in, written once into the temporary folder (into a
    /// folder of its own first, then moved into place, so that processes starting together do not write the same file).
    /// </summary>
    static string Driver()
    {
      string Key(Assembly a) => a.ManifestModule.ModuleVersionId.ToString("N").Substring(0, 12);
      var directory = Path.Combine(Path.GetTempPath(), "grasshopper-headless-" + Key(typeof(Control).Assembly) + "-" + Key(typeof(HeadlessDisplay).Assembly));
      var path = Path.Combine(directory, DriverName + ".dll");
      if (File.Exists(path)) return path;
      var staging = Path.Combine(directory, Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(staging);
      try
      {
        EmitDriver(staging);
        try { File.Move(Path.Combine(staging, DriverName + ".dll"), path); }
        catch (IOException) when (File.Exists(path)) { }
      }
      finally { Directory.Delete(staging, true); }
      return path;
    }

    /// <summary>
    /// Writes the driver assembly into the folder: a subclass of Mono's XplatUIDriver whose members call the same-named
    /// members of this class, or do nothing and give the default value, and a Bootstrap.CreateInstance as MONO_MWF_DRIVER
    /// asks for.
    /// </summary>
    static void EmitDriver(string directory)
    {
      var driverType = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIDriver", true);
      const string name = DriverName;
      var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, directory);
      var module = assembly.DefineDynamicModule(name, name + ".dll");
      var type = module.DefineType("HeadlessDriver", TypeAttributes.Public | TypeAttributes.Class, driverType);
      var ctor = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, Type.EmptyTypes);
      var il = ctor.GetILGenerator();
      il.Emit(OpCodes.Ldarg_0);
      il.Emit(OpCodes.Call, typeof(object).GetConstructor(Type.EmptyTypes));
      il.Emit(OpCodes.Ret);
      var helpers = typeof(HeadlessDisplay).GetMethods(BindingFlags.Public | BindingFlags.Static);
      foreach (var method in driverType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
      {
        var parameters = method.GetParameters();
        var helper = helpers.FirstOrDefault(h => h.Name == method.Name && h.GetParameters().Length == parameters.Length);
        if (!method.IsAbstract && (helper == null || !method.IsVirtual || method.IsFinal))
          continue;
        var body = type.DefineMethod(method.Name, (method.Attributes & MethodAttributes.MemberAccessMask) | MethodAttributes.Virtual | MethodAttributes.HideBySig,
          method.ReturnType, parameters.Select(p => p.ParameterType).ToArray());
        var g = body.GetILGenerator();
        if (helper != null)
        {
          for (var i = 1; i <= parameters.Length; i++) g.Emit(OpCodes.Ldarg, i);
          g.Emit(OpCodes.Call, helper);
        }
        else if (method.ReturnType.IsValueType && method.ReturnType != typeof(void))
        {
          var local = g.DeclareLocal(method.ReturnType);
          g.Emit(OpCodes.Ldloca, local);
          g.Emit(OpCodes.Initobj, method.ReturnType);
          g.Emit(OpCodes.Ldloc, local);
        }
        else if (method.ReturnType != typeof(void))
          g.Emit(OpCodes.Ldnull);
        g.Emit(OpCodes.Ret);
        type.DefineMethodOverride(body, method);
      }
      type.CreateType();
      var bootstrap = module.DefineType("Bootstrap", TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
      var create = bootstrap.DefineMethod("CreateInstance", MethodAttributes.Public | MethodAttributes.Static, typeof(object), Type.EmptyTypes);
      var cg = create.GetILGenerator();
      cg.Emit(OpCodes.Newobj, ctor);
      cg.Emit(OpCodes.Ret);
      bootstrap.CreateType();
      assembly.Save(name + ".dll");
    }

    static IntPtr Add(IntPtr parent, int x, int y, int width, int height)
    {
      var handle = new IntPtr(Interlocked.Increment(ref s_lastHandle));
      s_windows[handle] = new Window { X = x, Y = y, Width = width, Height = height, Parent = parent };
      return handle;
    }

    static Window Get(IntPtr handle) => s_windows.TryGetValue(handle, out var w) ? w : new Window();

    public static IntPtr CreateWindow(CreateParams cp) => Add(cp.Parent, cp.X, cp.Y, cp.Width, cp.Height);
    public static IntPtr CreateWindow(IntPtr parent, int x, int y, int width, int height) => Add(parent, x, y, width, height);
    public static void DestroyWindow(IntPtr handle) => s_windows.TryRemove(handle, out _);
    public static void SetWindowPos(IntPtr handle, int x, int y, int width, int height)
    {
      var w = Get(handle);
      w.X = x; w.Y = y; w.Width = width; w.Height = height;
    }
    public static void GetWindowPos(IntPtr handle, bool isToplevel, out int x, out int y, out int width, out int height, out int clientWidth, out int clientHeight)
    {
      var w = Get(handle);
      x = w.X; y = w.Y; width = clientWidth = w.Width; height = clientHeight = w.Height;
    }
    public static bool SetVisible(IntPtr handle, bool visible, bool activate) { Get(handle).Visible = visible; return true; }
    public static bool IsVisible(IntPtr handle) => Get(handle).Visible;
    public static bool IsEnabled(IntPtr handle) => true;
    public static IntPtr GetParent(IntPtr handle, bool withOwner) => Get(handle).Parent;
    public static IntPtr SetParent(IntPtr handle, IntPtr parent) { Get(handle).Parent = parent; return parent; }
    /// <summary>Drag and drop needs a display: there is none to drop on.</summary>
    public static void SetAllowDrop(IntPtr handle, bool value) { }
    public static bool GetFontMetrics(Graphics g, Font font, out int ascent, out int descent)
    {
      var em = font.FontFamily.GetEmHeight(font.Style);
      ascent = (int)Math.Ceiling(font.FontFamily.GetCellAscent(font.Style) * font.Size / em);
      descent = (int)Math.Ceiling(font.FontFamily.GetCellDescent(font.Style) * font.Size / em);
      return true;
    }
    /// <summary>Work invoked on a control from another thread runs at once, on the calling thread.</summary>
    public static void SendAsyncMethod(object data)
    {
      var support = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIDriverSupport", true);
      support.GetMethod("ExecuteClientMessage", BindingFlags.NonPublic | BindingFlags.Static)
        .Invoke(null, new object[] { GCHandle.Alloc(data) });
    }
  }
}
