// Stand-in for Grasshopper's special objects (Grasshopper.Kernel.Special, Grasshopper.GUI.Base): value lists, number
// sliders, dial knobs, toggles, buttons, colour swatches and pickers, panels and groups. Each input object outputs its
// current value(s) as its volatile data; a panel with sources passes their data through.
using System.Drawing;
using System.Globalization;
using GH_IO.Serialization;
using Grasshopper.GUI.Base;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.GUI.Base
{
  public enum GH_SliderAccuracy { Float = 0, Integer = 1, Even = 2, Odd = 3 }

  /// <summary>The numeric state of a slider: range, accuracy and value.</summary>
  public class GH_SliderBase
  {
    decimal m_value, m_min, m_max = 1;
    public decimal Minimum { get => m_min; set { m_min = value; Value = m_value; } }
    public decimal Maximum { get => m_max; set { m_max = value; Value = m_value; } }
    public int DecimalPlaces { get; set; } = 3;
    public GH_SliderAccuracy Type { get; set; }
    public decimal Value { get => m_value; set => m_value = Fix(value); }
    /// <summary>Clamps to the range and rounds to the accuracy (integers; even or odd integers; decimals).</summary>
    decimal Fix(decimal v)
    {
      v = Math.Max(Math.Min(m_min, m_max), Math.Min(Math.Max(m_min, m_max), v));
      switch (Type)
      {
        case GH_SliderAccuracy.Integer: return Math.Round(v, MidpointRounding.AwayFromZero);
        case GH_SliderAccuracy.Even: return 2 * Math.Round(v / 2, MidpointRounding.AwayFromZero);
        case GH_SliderAccuracy.Odd: return 2 * Math.Floor(v / 2) + 1;
        default: return Math.Round(v, DecimalPlaces, MidpointRounding.AwayFromZero);
      }
    }
  }
}

namespace Grasshopper.Kernel.Special
{
  public enum GH_ValueListMode { CheckList = 0, DropDown = 1, Sequence = 2, Cycle = 3 }

  /// <summary>Shared body of the input objects: their value is their volatile data.</summary>
  public abstract class GH_ValueParam<T> : GH_Param<T> where T : class, IGH_Goo
  {
    protected GH_ValueParam(string name, string nickname, string description) : base(new GH_InstanceDescription(name, nickname, description, "Params", "Input")) { }
    public override Guid ComponentGuid => GH_StandIn.NameGuid("Grasshopper.Kernel.Special." + GetType().Name);
    protected abstract IEnumerable<T> CurrentValues();
    protected override void CollectLocalData() { var path = new GH_Path(0); m_data.EnsurePath(path); foreach (var v in CurrentValues()) m_data.Append(v, path); }
  }

  public class GH_ValueListItem
  {
    public GH_ValueListItem() { }
    public GH_ValueListItem(string name, string expression) { Name = name; Expression = expression; }
    public string Name { get; set; }
    public string Expression { get; set; }
    public bool Selected { get; set; }
    /// <summary>The expression's value: a quoted text, an integer, a number, a boolean, or else the text itself.</summary>
    public IGH_Goo Value
    {
      get
      {
        // The expression is only parsed in turn as a quoted text, an integer, a number or a
        // boolean, and any other text becomes a string as it stands; Grasshopper's value list
        // evaluates each item's expression, so "1+2" gives 3 there but the text 1+2 here.
        var e = (Expression ?? "").Trim();
        if (e.Length >= 2 && e[0] == '"' && e[e.Length - 1] == '"') return new GH_String(e.Substring(1, e.Length - 2));
        if (int.TryParse(e, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) return new GH_Integer(i);
        if (double.TryParse(e, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return new GH_Number(d);
        if (bool.TryParse(e, out var b)) return new GH_Boolean(b);
        return new GH_String(e);
      }
    }
  }

  public class GH_ValueList : GH_ValueParam<IGH_Goo>
  {
    public GH_ValueList() : base("Value List", "List", "Provides a list of preset values to choose from") { }
    public List<GH_ValueListItem> ListItems { get; } = new List<GH_ValueListItem>();
    public GH_ValueListMode ListMode { get; set; } = GH_ValueListMode.DropDown;
    public List<GH_ValueListItem> SelectedItems => ListItems.Where(i => i.Selected).ToList();
    public GH_ValueListItem FirstSelectedItem => ListItems.FirstOrDefault(i => i.Selected) ?? ListItems.FirstOrDefault();
    public void SelectItem(int index) { for (int i = 0; i < ListItems.Count; i++) ListItems[i].Selected = i == index; }
    protected override IEnumerable<IGH_Goo> CurrentValues() =>
      ListMode == GH_ValueListMode.CheckList ? SelectedItems.Select(i => i.Value) : FirstSelectedItem == null ? Enumerable.Empty<IGH_Goo>() : new[] { FirstSelectedItem.Value };
    public override bool Write(GH_IWriter writer)
    {
      base.Write(writer);
      writer.SetInt32("ListMode", (int)ListMode);
      for (int i = 0; i < ListItems.Count; i++)
      {
        var c = writer.CreateChunk("ListItem", i);
        c.SetString("Name", ListItems[i].Name); c.SetString("Expression", ListItems[i].Expression); c.SetBoolean("Selected", ListItems[i].Selected);
      }
      return true;
    }
    public override bool Read(GH_IReader reader)
    {
      base.Read(reader);
      if (reader.ItemExists("ListMode")) ListMode = (GH_ValueListMode)reader.GetInt32("ListMode");
      ListItems.Clear();
      foreach (var c in reader.Chunks.Where(c => c.Name == "ListItem"))
        ListItems.Add(new GH_ValueListItem(c.GetString("Name"), c.GetString("Expression")) { Selected = c.GetBoolean("Selected") });
      return true;
    }
  }

  public class GH_NumberSlider : GH_ValueParam<GH_Number>
  {
    public GH_NumberSlider() : base("Number Slider", "Slider", "Numeric slider for single values") { }
    public GH_SliderBase Slider { get; } = new GH_SliderBase();
    public void SetSliderValue(decimal newValue) { Slider.Value = newValue; OnObjectChanged(GH_ObjectEventType.PersistentData); }
    protected override IEnumerable<GH_Number> CurrentValues() { yield return new GH_Number((double)Slider.Value); }
    public override bool Write(GH_IWriter writer)
    {
      base.Write(writer);
      writer.SetDouble("Min", (double)Slider.Minimum); writer.SetDouble("Max", (double)Slider.Maximum); writer.SetDouble("Value", (double)Slider.Value);
      writer.SetInt32("Digits", Slider.DecimalPlaces); writer.SetInt32("Accuracy", (int)Slider.Type);
      return true;
    }
    public override bool Read(GH_IReader reader)
    {
      base.Read(reader);
      if (reader.ItemExists("Accuracy")) Slider.Type = (GH_SliderAccuracy)reader.GetInt32("Accuracy");
      if (reader.ItemExists("Digits")) Slider.DecimalPlaces = reader.GetInt32("Digits");
      if (reader.ItemExists("Min")) Slider.Minimum = (decimal)reader.GetDouble("Min");
      if (reader.ItemExists("Max")) Slider.Maximum = (decimal)reader.GetDouble("Max");
      if (reader.ItemExists("Value")) Slider.Value = (decimal)reader.GetDouble("Value");
      return true;
    }
  }

  public class GH_DialKnob : GH_ValueParam<GH_Number>
  {
    decimal m_value;
    /// <summary>
    /// The knob has no Write or Read override in this stub, so its range, decimals and value are
    /// not kept in a saved file, unlike Grasshopper's knob, which stores them with the document.
    /// </summary>
    public GH_DialKnob() : base("Control Knob", "Knob", "A rotary knob for single values") { }
    public decimal Minimum { get; set; }
    public decimal Maximum { get; set; } = 10;
    public int Decimals { get; set; } = 2;
    public decimal Value { get => m_value; set => m_value = Math.Round(Math.Max(Minimum, Math.Min(Maximum, value)), Decimals, MidpointRounding.AwayFromZero); }
    protected override IEnumerable<GH_Number> CurrentValues() { yield return new GH_Number((double)Value); }
  }

  public class GH_BooleanToggle : GH_ValueParam<GH_Boolean>
  {
    public GH_BooleanToggle() : base("Boolean Toggle", "Toggle", "Boolean (true/false) toggle") { }
    public bool Value { get; set; }
    protected override IEnumerable<GH_Boolean> CurrentValues() { yield return new GH_Boolean(Value); }
    public override bool Write(GH_IWriter writer) { base.Write(writer); writer.SetBoolean("ToggleValue", Value); return true; }
    public override bool Read(GH_IReader reader) { base.Read(reader); if (reader.ItemExists("ToggleValue")) Value = reader.GetBoolean("ToggleValue"); return true; }
  }

  public class GH_ButtonObject : GH_ValueParam<GH_Boolean>
  {
    public GH_ButtonObject() : base("Button", "Button", "Button object with two values") { }
    public bool ButtonDown { get; set; }
    protected override IEnumerable<GH_Boolean> CurrentValues() { yield return new GH_Boolean(ButtonDown); }
  }

  public class GH_ColourSwatch : GH_ValueParam<GH_Colour>
  {
    /// <summary>
    /// Like the knob, the swatch has no Write or Read override in this stub, so its colour is lost
    /// when the file is saved and read again, unlike Grasshopper's swatch, which keeps it.
    /// </summary>
    public GH_ColourSwatch() : base("Colour Swatch", "Swatch", "Colour (palette) swatch") { }
    public Color SwatchColour { get; set; } = Color.Black;
    protected override IEnumerable<GH_Colour> CurrentValues() { yield return new GH_Colour(SwatchColour); }
  }

  public class GH_ColourPickerObject : GH_ValueParam<GH_Colour>
  {
    public GH_ColourPickerObject() : base("Colour Picker", "Colour", "Colour picker") { }
    public Color Colour { get; set; } = Color.Black;
    protected override IEnumerable<GH_Colour> CurrentValues() { yield return new GH_Colour(Colour); }
  }

  public class GH_PanelProperties
  {
    public bool Multiline { get; set; } = true;
  }

  /// <summary>A panel: with sources it passes their data on; without, its text is its data (one item per line unless multiline).</summary>
  public class GH_Panel : GH_Param<IGH_Goo>
  {
    public GH_Panel() : base(new GH_InstanceDescription("Panel", "Panel", "A panel for custom notes and text values", "Params", "Input")) { }
    public override Guid ComponentGuid => GH_StandIn.NameGuid("Grasshopper.Kernel.Special.GH_Panel");
    public string UserText { get; set; } = string.Empty;
    public GH_PanelProperties Properties { get; } = new GH_PanelProperties();
    protected override void CollectLocalData()
    {
      var path = new GH_Path(0); m_data.EnsurePath(path);
      if (Properties.Multiline) m_data.Append(new GH_String(UserText), path);
      else foreach (var line in UserText.Replace("\r\n", "\n").Split('\n')) m_data.Append(new GH_String(line), path);
    }
    public override bool Write(GH_IWriter writer) { base.Write(writer); writer.SetString("UserText", UserText); writer.SetBoolean("Multiline", Properties.Multiline); return true; }
    public override bool Read(GH_IReader reader)
    {
      base.Read(reader);
      if (reader.ItemExists("UserText")) UserText = reader.GetString("UserText");
      if (reader.ItemExists("Multiline")) Properties.Multiline = reader.GetBoolean("Multiline");
      return true;
    }
  }

  /// <summary>A group: a coloured set of object ids.</summary>
  public class GH_Group : GH_DocumentObject
  {
    public GH_Group() : base(new GH_InstanceDescription("Group", "Group", "A group of Grasshopper objects", "Params", "Util")) { }
    public override Guid ComponentGuid => GH_StandIn.NameGuid("Grasshopper.Kernel.Special.GH_Group");
    public override void CreateAttributes() { m_attributes = new GroupAttributes(this); }
    public List<Guid> ObjectIDs { get; } = new List<Guid>();
    public Color Colour { get; set; } = Color.FromArgb(150, 170, 135, 226);
    public void AddObject(Guid id) { if (!ObjectIDs.Contains(id)) ObjectIDs.Add(id); }
    public List<IGH_DocumentObject> Objects() { var doc = OnPingDocument(); return doc == null ? new List<IGH_DocumentObject>() : ObjectIDs.Select(id => doc.FindObject(id, false)).Where(o => o != null).ToList(); }
    public override bool Write(GH_IWriter writer)
    {
      base.Write(writer);
      writer.SetDrawingColor("Colour", Colour);
      for (int i = 0; i < ObjectIDs.Count; i++) writer.SetGuid("ID", i, ObjectIDs[i]);
      return true;
    }
    public override bool Read(GH_IReader reader)
    {
      base.Read(reader);
      if (reader.ItemExists("Colour")) Colour = reader.GetDrawingColor("Colour");
      ObjectIDs.Clear();
      for (int i = 0; reader.ItemExists("ID", i); i++) ObjectIDs.Add(reader.GetGuid("ID", i));
      return true;
    }
    sealed class GroupAttributes : GH_Attributes<GH_Group> { public GroupAttributes(GH_Group owner) : base(owner) { } }
  }
}
