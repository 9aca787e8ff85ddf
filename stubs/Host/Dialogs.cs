// Stand-in for a user at Grasshopper's editor: clicks an item of its main menu, clicks a button of a dialog a plug-in
// shows (Eto windows: their controls hold their texts and run their handlers; nothing is drawn), waits until a dialog or
// the menu shows a text (Rhino is idle meanwhile), and reads what the dialogs and the document's value table hold. The
// clicks run on the UI thread, where the Windows Forms dialogs they open are answered (UiThread).
using Eto.Forms;
using Grasshopper;
using Grasshopper.Kernel;

namespace Host
{
  public static class Dialogs
  {
    const int Seconds = 120;

    /// <summary>Waits, Rhino idle, until the condition holds (at most two minutes).</summary>
    static bool Until(Func<bool> done)
    {
      for (var until = DateTime.Now.AddSeconds(Seconds); DateTime.Now < until; Thread.Sleep(100))
      {
        UiThread.Idle();
        if (done()) return true;
      }
      return false;
    }

    /// <summary>Clicks the item of the editor's main menu at the path ("ElviDex", "Parameter values", "Load from JSON").</summary>
    public static void Menu(string[] path)
    {
      System.Windows.Forms.ToolStripMenuItem item = null;
      bool Find()
      {
        var items = Instances.DocumentEditor?.MainMenuStrip?.Items;
        item = null;
        foreach (var name in path)
        {
          item = items?.Find(name, false).OfType<System.Windows.Forms.ToolStripMenuItem>().FirstOrDefault();
          if (item == null) return false;
          items = item.DropDownItems;
        }
        return true;
      }
      if (!Until(Find)) throw new HostException("The editor's menu has no item " + string.Join(" > ", path));
      UiThread.Run(item.PerformClick);
    }

    static IEnumerable<Control> Shown(Window window) =>
      window.Content is DynamicLayout layout ? layout.Children.Where(c => c.Visible) : window.Content == null ? Enumerable.Empty<Control>() : new[] { window.Content };

    static IEnumerable<Control> Controls() => Application.Instance.Windows.Where(w => w.Visible).SelectMany(Shown);

    /// <summary>Clicks the button of that text in an open dialog once it shows (enabled).</summary>
    public static void Click(string text)
    {
      Button button = null;
      if (!Until(() => (button = Controls().OfType<Button>().FirstOrDefault(b => b.Enabled && b.Text == text)) != null))
        throw new HostException("No dialog shows a button " + text);
      UiThread.Run(button.PerformClick);
    }

    /// <summary>Waits until an open dialog or the editor's menu shows the text, or that many seconds.</summary>
    public static void Wait(string what)
    {
      if (double.TryParse(what, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var seconds))
      {
        for (var until = DateTime.Now.AddSeconds(seconds); DateTime.Now < until; Thread.Sleep(100)) UiThread.Idle();
        return;
      }
      if (!Until(() => Controls().OfType<TextControl>().Any(c => c.Text.Contains(what)) || MenuTexts(Instances.DocumentEditor?.MainMenuStrip?.Items).Contains(what)))
        throw new HostException("Neither a dialog nor the editor's menu shows " + what);
    }

    /// <summary>The texts of the menu's items and their sub-items (the loaders change them on other threads).</summary>
    static List<string> MenuTexts(System.Windows.Forms.ToolStripItemCollection items)
    {
      try
      {
        return items == null ? new List<string>() : items.Cast<System.Windows.Forms.ToolStripItem>().ToList()
          .SelectMany(i => new[] { i.Text }.Concat(i is System.Windows.Forms.ToolStripMenuItem m ? MenuTexts(m.DropDownItems) : new List<string>())).ToList();
      }
      catch (InvalidOperationException) { return new List<string>(); }
    }

    /// <summary>Writes what the open dialogs show: their titles, texts and buttons.</summary>
    public static void Write(TextWriter w)
    {
      foreach (var window in Application.Instance.Windows.Where(x => x.Visible))
      {
        w.WriteLine("Dialog \"" + window.Title + "\":");
        foreach (var c in Shown(window).OfType<TextControl>().Where(c => c.Text.Length > 0))
          w.WriteLine("  " + (c is Button ? "[" + c.Text + "]" : c.Text.Replace("\n", "\n  ")));
      }
    }

    /// <summary>Writes the document's value table (where plug-ins keep their data in a document).</summary>
    public static void WriteValueTable(GH_Document doc, TextWriter w)
    {
      w.WriteLine("Document value table:");
      foreach (var name in doc.ValueTable.EntryNames().OrderBy(n => n))
      {
        var type = doc.ValueTable.EntryType(name);
        var value = type == GH_SettingsType.integer ? doc.ValueTable.GetValue(name, 0).ToString(System.Globalization.CultureInfo.InvariantCulture)
          : type == GH_SettingsType.floating_point ? doc.ValueTable.GetValue(name, 0.0).ToString(System.Globalization.CultureInfo.InvariantCulture)
          : doc.ValueTable.GetValue(name, "");
        w.WriteLine("  " + name + " = " + value);
      }
    }
  }
}
