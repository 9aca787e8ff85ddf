// Stand-in for Eto.Forms/Eto.Drawing (the cross-platform UI library Rhino ships): the few controls the upload
// dialog and text widgets use, as plain objects that hold their values, raise their events and keep bindings to
// view models in step. Nothing is drawn or shown.
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Eto.Drawing
{
  public struct Size
  {
    public Size(int width, int height) { Width = width; Height = height; }
    public int Width { get; set; }
    public int Height { get; set; }
  }

  public struct Color
  {
    public Color(float red, float green, float blue, float alpha = 1f) { R = red; G = green; B = blue; A = alpha; }
    public float R { get; }
    public float G { get; }
    public float B { get; }
    public float A { get; }
  }

  public static class Colors
  {
    public static Color Red => new Color(1, 0, 0);
  }
}

namespace Eto.Forms
{
  using Eto.Drawing;

  public enum DualBindingMode { OneWay = 0, TwoWay = 1, OneWayToSource = 2, OneTime = 3, Manual = 4 }
  public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

  /// <summary>Reads and writes a property path (x => x.A.B) of an object.</summary>
  internal sealed class PropertyPath
  {
    readonly PropertyInfo[] m_chain;
    PropertyPath(PropertyInfo[] chain) { m_chain = chain; }
    public static PropertyPath From(LambdaExpression e)
    {
      var chain = new List<PropertyInfo>(); var body = e.Body;
      if (body is UnaryExpression u && u.NodeType == ExpressionType.Convert) body = u.Operand;
      while (body is MemberExpression m && m.Member is PropertyInfo p) { chain.Insert(0, p); body = m.Expression; }
      return chain.Count == 0 ? null : new PropertyPath(chain.ToArray());
    }
    public string Name => m_chain[m_chain.Length - 1].Name;
    public object Get(object o) { foreach (var p in m_chain) { if (o == null) return null; o = p.GetValue(o); } return o; }
    public void Set(object o, object value)
    {
      for (int i = 0; i < m_chain.Length - 1 && o != null; i++) o = m_chain[i].GetValue(o);
      var last = m_chain[m_chain.Length - 1];
      if (o != null && last.CanWrite) last.SetValue(o, Convert(value, last.PropertyType));
    }
    static object Convert(object v, Type t)
    {
      if (v == null || t.IsInstanceOfType(v)) return v;
      var target = Nullable.GetUnderlyingType(t) ?? t;
      try { return System.Convert.ChangeType(v, target, System.Globalization.CultureInfo.InvariantCulture); } catch (Exception) { return v; }
    }
  }

  /// <summary>A binding from a control's property to a view model's property, kept in step both ways as the mode says.</summary>
  public class DualBinding<T>
  {
    readonly object m_control; readonly PropertyPath m_controlProp; readonly PropertyPath m_sourceProp; readonly DualBindingMode m_mode;
    object m_source; bool m_updating;
    internal DualBinding(Control control, PropertyPath controlProp, object source, PropertyPath sourceProp, DualBindingMode mode)
    {
      m_control = control; m_controlProp = controlProp; m_sourceProp = sourceProp; m_mode = mode;
      control.PropertyChangedInternal += name => { if (name == m_controlProp.Name && (mode == DualBindingMode.TwoWay || mode == DualBindingMode.OneWayToSource)) Push(); };
      Source = source;
    }
    internal object Source
    {
      set
      {
        if (m_source is INotifyPropertyChanged old) old.PropertyChanged -= OnSourceChanged;
        m_source = value;
        // Manual is handled like OneWay in this stub: the binding subscribes to the source and
        // pulls its values. In Eto, a Manual binding moves values only when it is updated
        // explicitly.
        if (m_source is INotifyPropertyChanged n && m_mode != DualBindingMode.OneTime && m_mode != DualBindingMode.OneWayToSource) n.PropertyChanged += OnSourceChanged;
        if (m_mode == DualBindingMode.OneWayToSource) Push(); else Pull();
      }
    }
    void OnSourceChanged(object sender, PropertyChangedEventArgs e) { if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == m_sourceProp.Name) Pull(); }
    void Pull() { if (m_updating || m_source == null) return; m_updating = true; try { m_controlProp.Set(m_control, m_sourceProp.Get(m_source)); } finally { m_updating = false; } }
    void Push() { if (m_updating || m_source == null) return; m_updating = true; try { m_sourceProp.Set(m_source, m_controlProp.Get(m_control)); } finally { m_updating = false; } }
  }

  /// <summary>A property of a control, bindable to its data context.</summary>
  public class BindableBinding<TControl, TValue> where TControl : Control
  {
    readonly TControl m_control; readonly Expression<Func<TControl, TValue>> m_property;
    internal BindableBinding(TControl control, Expression<Func<TControl, TValue>> property) { m_control = control; m_property = property; }
    public DualBinding<TValue> BindDataContext<TContext>(Expression<Func<TContext, TValue>> dataContextProperty, DualBindingMode mode = DualBindingMode.TwoWay)
    {
      var b = new DualBinding<TValue>(m_control, PropertyPath.From(m_property), m_control.DataContext, PropertyPath.From(dataContextProperty), mode);
      m_control.DataContextChanged += (s, e) => b.Source = m_control.DataContext;
      return b;
    }
  }

  public interface IIndirectBinding<T> { T GetValue(object dataItem); }

  public class IndirectBinding<T> : IIndirectBinding<T>
  {
    readonly Func<object, T> m_get;
    internal IndirectBinding(Func<object, T> get) { m_get = get; }
    public T GetValue(object dataItem) => dataItem == null ? default : m_get(dataItem);
  }

  public static class Binding
  {
    public static IndirectBinding<TValue> Property<T, TValue>(Expression<Func<T, TValue>> propertyExpression)
    {
      var f = propertyExpression.Compile();
      return new IndirectBinding<TValue>(o => o is T t ? f(t) : default);
    }
  }

  public static class BindableExtensions
  {
    public static DualBinding<TValue> Bind<TWidget, TObject, TValue>(this TWidget control, Expression<Func<TWidget, TValue>> controlProperty, TObject source, Expression<Func<TObject, TValue>> sourceProperty, DualBindingMode mode = DualBindingMode.TwoWay)
      where TWidget : Control =>
      new DualBinding<TValue>(control, PropertyPath.From(controlProperty), source, PropertyPath.From(sourceProperty), mode);
  }

  public abstract class Control
  {
    object m_dataContext; bool m_visible = true, m_enabled = true;
    internal event Action<string> PropertyChangedInternal;
    protected void OnPropertyChanged(string name) => PropertyChangedInternal?.Invoke(name);
    public string ToolTip { get; set; }
    public bool Visible { get => m_visible; set { if (m_visible == value) return; m_visible = value; OnPropertyChanged(nameof(Visible)); } }
    public bool Enabled { get => m_enabled; set { if (m_enabled == value) return; m_enabled = value; OnPropertyChanged(nameof(Enabled)); } }
    public Size Size { get; set; }
    public bool IsDisposed { get; private set; }
    /// <summary>
    /// Dispose only sets IsDisposed in this stub, while Eto's Dispose also releases the control's
    /// native handler.
    /// </summary>
    public void Dispose() => IsDisposed = true;
    public object DataContext
    {
      get => m_dataContext;
      set { if (ReferenceEquals(m_dataContext, value)) return; m_dataContext = value; DataContextChanged?.Invoke(this, EventArgs.Empty); }
    }
    public event EventHandler<EventArgs> DataContextChanged;
    /// <summary>
    /// LostFocus is never raised in this stub, since nothing takes focus. In Eto it fires when the
    /// control loses keyboard focus.
    /// </summary>
    public event EventHandler<EventArgs> LostFocus;
  }

  public class TextChangingEventArgs : CancelEventArgs
  {
    public TextChangingEventArgs(string text, string oldText, bool fromUser) { Text = text; OldText = oldText; FromUser = fromUser; }
    public string Text { get; }
    public string OldText { get; }
    public string NewText => Text;
    public bool FromUser { get; }
  }

  public abstract class TextControl : Control
  {
    string m_text = string.Empty;
    public string Text
    {
      get => m_text;
      set { var v = value ?? string.Empty; if (v == m_text) return; m_text = v; TextChanged?.Invoke(this, EventArgs.Empty); OnPropertyChanged(nameof(Text)); }
    }
    public event EventHandler<EventArgs> TextChanged;
    public BindableBinding<TextControl, string> TextBinding => new BindableBinding<TextControl, string>(this, c => c.Text);
  }

  public class Label : TextControl
  {
    public Color TextColor { get; set; }
  }

  public class Button : TextControl
  {
    public event EventHandler<EventArgs> Click;
    public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
  }

  public class TextBox : TextControl
  {
    public string PlaceholderText { get; set; }
    /// <summary>
    /// TextChanging is never raised in this stub, because setting Text goes straight to
    /// TextChanged. Eto raises it before a change and lets a handler cancel that change.
    /// </summary>
    public event EventHandler<TextChangingEventArgs> TextChanging;
  }

  public class TextArea : TextControl
  {
    public bool ReadOnly { get; set; }
    public bool Wrap { get; set; }
    public bool AcceptsTab { get; set; } = true;
    public TextAlignment TextAlignment { get; set; }
    /// <summary>
    /// ScrollToEnd does nothing in this stub, unlike Eto, which scrolls the area to its end.
    /// </summary>
    public void ScrollToEnd() { }
  }

  public class RichTextArea : TextArea { }

  public class ListItem
  {
    public string Text { get; set; }
    public string Key { get; set; }
  }

  public class ListItemCollection : List<ListItem> { }

  /// <summary>Shared part of the list controls: the selection by index or key.</summary>
  public abstract class ListControl : Control
  {
    int m_index = -1;
    protected abstract IList<(string key, string text)> Entries { get; }
    public int SelectedIndex
    {
      get => m_index;
      set { if (m_index == value) return; m_index = value; SelectedIndexChanged?.Invoke(this, EventArgs.Empty); OnPropertyChanged(nameof(SelectedKey)); OnPropertyChanged(nameof(SelectedIndex)); }
    }
    public string SelectedKey
    {
      get { var e = Entries; return m_index >= 0 && m_index < e.Count ? e[m_index].key : null; }
      set { var e = Entries; for (int i = 0; i < e.Count; i++) if (e[i].key == value) { SelectedIndex = i; return; } SelectedIndex = -1; }
    }
    public event EventHandler<EventArgs> SelectedIndexChanged;
    public BindableBinding<ListControl, string> SelectedKeyBinding => new BindableBinding<ListControl, string>(this, c => c.SelectedKey);
  }

  public class DropDown : ListControl
  {
    System.Collections.IEnumerable m_store;
    public IIndirectBinding<string> ItemTextBinding { get; set; }
    public IIndirectBinding<string> ItemKeyBinding { get; set; }
    public System.Collections.IEnumerable DataStore { get => m_store; set { var key = SelectedKey; m_store = value; if (key != null) SelectedKey = key; } }
    protected override IList<(string key, string text)> Entries =>
      (m_store?.Cast<object>() ?? Enumerable.Empty<object>()).Select(o => (ItemKeyBinding?.GetValue(o) ?? o?.ToString(), ItemTextBinding?.GetValue(o) ?? o?.ToString())).ToList();
  }

  public class RadioButtonList : ListControl
  {
    public ListItemCollection Items { get; } = new ListItemCollection();
    public Size Spacing { get; set; }
    protected override IList<(string key, string text)> Entries => Items.Select(i => (i.Key ?? i.Text, i.Text)).ToList();
  }

  public class ProgressBar : Control
  {
    int m_value; bool m_indeterminate;
    public int MinValue { get; set; }
    public int MaxValue { get; set; } = 100;
    public int Value { get => m_value; set { m_value = Math.Max(MinValue, Math.Min(MaxValue, value)); OnPropertyChanged(nameof(Value)); } }
    public bool Indeterminate { get => m_indeterminate; set { m_indeterminate = value; OnPropertyChanged(nameof(Indeterminate)); } }
  }

  /// <summary>A layout: rows of controls (kept so a host can walk them).</summary>
  public class DynamicLayout : Control
  {
    public List<List<Control>> Rows { get; } = new List<List<Control>>();
    public Size DefaultSpacing { get; set; }
    public void AddRow(params Control[] controls) => Rows.Add(controls.ToList());
    /// <summary>
    /// xscale and yscale are ignored in this stub. Eto uses them to let the control stretch with
    /// the layout.
    /// </summary>
    public void Add(Control control, bool? xscale = null, bool? yscale = null) => Rows.Add(new List<Control> { control });
    /// <summary>
    /// Does the same as AddRow in this stub. In Eto, the controls go into a nested table, so their
    /// columns do not line up with other rows.
    /// </summary>
    public void AddSeparateRow(params Control[] controls) => Rows.Add(controls.ToList());
    public void AddSpace() => Rows.Add(new List<Control>());
    public IEnumerable<Control> Children => Rows.SelectMany(r => r).Where(c => c != null).SelectMany(c => new[] { c }.Concat(c is DynamicLayout d ? d.Children : Enumerable.Empty<Control>()));
  }

  public abstract class Window : Control
  {
    public string Title { get; set; }
    public Control Content { get; set; }
    public Window Owner { get; set; }
    public bool Resizable { get; set; } = true;
    public bool Maximizable { get; set; } = true;
    public bool Closeable { get; set; } = true;
    public bool AutoSize { get; set; }
    /// <summary>
    /// Focus and BringToFront do nothing in this stub, unlike Eto, which activates the window and
    /// raises it above others.
    /// </summary>
    public void Focus() { }
    public void BringToFront() { }
    public event EventHandler<CancelEventArgs> Closing;
    public event EventHandler<EventArgs> Closed;
    public void Close()
    {
      var e = new CancelEventArgs(); Closing?.Invoke(this, e);
      if (e.Cancel) return;
      Visible = false; Application.Instance.Remove(this); Closed?.Invoke(this, EventArgs.Empty);
    }
  }

  public class Form : Window
  {
    public Form() { Visible = false; }
    public void Show() { Visible = true; Application.Instance.Add(this); }
  }

  /// <summary>The application: its open windows (where a host finds the dialog a plug-in shows).</summary>
  public class Application
  {
    readonly List<Window> m_windows = new List<Window>();
    /// <summary>
    /// Instance exists from the start in this stub. In Eto it is set when an Application is
    /// created.
    /// </summary>
    public static Application Instance { get; } = new Application();
    public IEnumerable<Window> Windows { get { lock (m_windows) return m_windows.ToList(); } }
    internal void Add(Window window) { lock (m_windows) if (!m_windows.Contains(window)) m_windows.Add(window); }
    internal void Remove(Window window) { lock (m_windows) m_windows.Remove(window); }
  }
}
