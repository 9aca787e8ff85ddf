using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Rhino.Ui;
using DalraDor.Properties;

namespace DalraDor.ContextMenu
{

  /// <summary>
  /// Extension helpers that build Grasshopper component context menus on a ToolStripDropDown and
  /// return the created item so callers can adjust it further.
  /// </summary>
  public static class ToolStripDropDownExtension
  {
    /// <summary>
    /// The commit button is found by matching this exact text among the sub-menu's items, so it
    /// must equal the label of the button that appears there.
    /// </summary>
    private const string COMMIT_BTN_TEXT = "Commit changes";

    /// <summary>
    /// Adds a button to the drop down list that opens a help url via the system default browser
    /// </summary>
    /// <param name="main_menu">Context menu for components</param>
    /// <param name="url">The url to open</param>
    /// <param name="tooltip">The tooltip to show on hover</param>
    /// <returns></returns>
    public static ToolStripMenuItem AddHelpButton(this ToolStripDropDown main_menu, string url, string tooltip = null)
    {
      // Only null gets the default; an empty string is passed through and AddButton then sets no
      // tooltip.
      if (tooltip == null)
        tooltip = "Opens the ElviDex Help Center.";
      ToolStripMenuItem button = ToolStripDropDownExtension.AddUrlButton(main_menu, "Learn more…", url, tooltip);

      return button;
    }

    /// <summary>
    /// Adds a button to the drop down list that redirects to the given url upon click
    /// </summary>
    /// <param name="main_menu">Context menu for components</param>
    /// <param name="title">Title of the button text</param>
    /// <param name="url">Url to redirect in the system default browser when clicking the button</param>
    /// <param name="tooltip">The tooltip to show on hover</param>
    /// <returns></returns>
    public static ToolStripMenuItem AddUrlButton(this ToolStripDropDown main_menu, String title, string url, string tooltip = null)
    {
      ToolStripMenuItem button = ToolStripDropDownExtension.AddButton(main_menu, title, (_, __) =>
      {
        RhinoUiUtils.OpenUrl(url);
      }, tooltip);

      return button;
    }

    /// <summary>
    /// Adds a clickable text in the drop down list
    /// </summary>
    /// <param name="main_menu">Context menu for components</param>
    /// <param name="title">The title of the context menu option</param>
    /// <param name="on_click">Action handler during the click event</param>
    /// <param name="tooltip">The tooltip to show on hover</param>
    /// <param name="enabled">Determines whether the context menu option can be clicked</param>
    /// <param name="checked">Determines whether the option is checked or unchecked</param>
    public static ToolStripMenuItem AddButton(this ToolStripDropDown main_menu, String title, EventHandler on_click = null, string tooltip = null, bool enabled = true, bool @checked = false)
    {
      ToolStripMenuItem b = GH_DocumentObject.Menu_AppendItem(main_menu, title, on_click, enabled, @checked);
      if (!String.IsNullOrEmpty(tooltip))
      {
        b.ToolTipText = tooltip;
        // With AutoToolTip on, WinForms would show the item text instead of the explicit tooltip.
        b.AutoToolTip = false;
      }
      return b;
    }

    public static void AddSeparator(this ToolStripDropDown main_menu)
    {
      GH_DocumentObject.Menu_AppendSeparator(main_menu);
    }

    /// <summary>
    /// Adds a combo box to the side of the context menu.
    /// When the mouse hovers over a combo box, the context menu remains open.
    /// </summary>
    /// <param name="main_menu">Context menu for components</param>
    /// <param name="title">The title of the context menu option</param>
    /// <param name="items">Items to be rendered in the combo box</param>
    /// <param name="selected_items">Currently selected item in the combo box</param>
    /// <param name="on_select">Action handler during the selection event</param>
    /// <param name="tooltip">The tooltip to show on hover</param>
    /// <param name="close_on_select">Determines whether to close the context menu</param>
    /// <returns></returns>
    public static ToolStripMenuItem AddComboBoxSideMenu(this ToolStripDropDown main_menu, string title, IList<string> items, IList<string> selected_items, Action<bool, string> on_select = null, string tooltip = null, bool close_on_select = false, bool prepend_item_number = true)
    {
      ToolStripMenuItem sub_menu = GH_DocumentObject.Menu_AppendItem(main_menu, title);
      if (!String.IsNullOrEmpty(tooltip))
      {
        sub_menu.ToolTipText = tooltip;
        sub_menu.AutoToolTip = false;
      }

      // The drop-down stays open while the pointer is inside it, so several items can be toggled
      // in one visit.
      bool mouse_hovering_over_component = false;
      sub_menu.DropDown.MouseEnter += (s, e) => { mouse_hovering_over_component = true; };
      sub_menu.DropDown.MouseLeave += (s, e) => { mouse_hovering_over_component = false; };

      sub_menu.DropDown.Closing += (s, e) =>
      {
        // With close_on_select set, closing is never cancelled here.
        e.Cancel = mouse_hovering_over_component && !close_on_select;
      };


      // The caller's selected_items list is mutated in place by item clicks, so it must be
      // writable.
      for (int i = 0; i < items.Count(); i++)
      {
        HandleAddComboBoxSideMenuItem(sub_menu, items, selected_items, i, on_select, prepend_item_number);
      }

      return sub_menu;
    }

    /// <summary>
    /// The index is boxed once and captured by the click handler, so a rebuilt item goes back to
    /// the same position.
    /// </summary>
    private static void HandleAddComboBoxSideMenuItem(ToolStripMenuItem sub_menu, IList<string> items, IList<string> selected_items, object index, Action<bool, string> on_select, bool prepend_item_number)
    {
      var i = (int)index;
      string item_text = items[i];
      // Selection is matched by text, so duplicate entries in items share one checked state.
      bool selected = selected_items.Contains(item_text);
      string text = prepend_item_number ? $"{(i + 1)}. {item_text}" : item_text;
      System.Windows.Forms.ToolStripItem it = sub_menu.DropDownItems.Add(text);
      sub_menu.DropDownItems.Insert(i, it);
      it.Image = selected ? Resources.CheckIcon : null;

      it.Click += (s, e) =>
      {
        // Re-read at click time because the list can change after this item was built.
        selected = selected_items.Contains(item_text);
        if (selected)
        {
          // The callback runs before the list changes, so it still sees the previous selection.
          on_select?.Invoke(false, item_text);
          selected_items.Remove(item_text);
        }
        else
        {
          on_select?.Invoke(true, item_text);
          selected_items.Add(item_text);
        }

        selected = selected_items.Contains(item_text);

        // Remove and insert item from the list to force ToolStrip to retrieve new Image
        sub_menu.DropDownItems.RemoveAt((int)index);
        // The recursive call builds a fresh item with its own click handler in place of the
        // removed one.
        HandleAddComboBoxSideMenuItem(sub_menu, items, selected_items, index, on_select, prepend_item_number);
        // Refresh drop down to present new state of image
        sub_menu.DropDown.Refresh();
      };
    }

    /// <summary>
    /// Adds a numeric input field (aka textbox) to the side of the context menu.
    /// When the mouse hovers over a combo box, the context menu remains open.
    /// </summary>
    /// <param name="main_menu">Context menu for components</param>
    /// <param name="title">The title of the context menu option</param>
    /// <param name="value">The current numeric value</param>
    /// <param name="on_commit">Action handler during the commit event</param>
    /// <param name="on_commit_failed">Action handler in case the commit fails due to wrongly set number</param>
    /// <param name="on_cancel">Action handler during the closure of the context menu without commit</param>
    /// <param name="max_value">Maximum value allowed</param>
    /// <param name="min_value">Minimum value allowed</param>
    /// <param name="decimals">Max. amount decimals to show</param>
    /// <param name="prevent_invalid_result">Don't allow the textbox to retain invalid inputs from the user</param>
    /// <param name="tooltip">The tooltip to show on hover</param>
    /// <returns></returns>
    public static ToolStripMenuItem AddNumberInputSideMenu(this ToolStripDropDown main_menu,
      string title, double value, Action<double> on_commit,
      Action<string> on_commit_failed = null, Action on_cancel = null,
      double? max_value = null, double? min_value = null, int? decimals = null, bool prevent_invalid_result = false,
      string tooltip = null)
    {
      ToolStripMenuItem sub_menu = GH_DocumentObject.Menu_AppendItem(main_menu, title);
      if (!String.IsNullOrEmpty(tooltip))
      {
        sub_menu.ToolTipText = tooltip;
        sub_menu.AutoToolTip = false;
      }

      // Hack to be able to modify the ToolStripItem from within the callback functions
      var context = new AddNumberInputSideMenuContext(sub_menu);

      ToolStripTextBox tb = null;
      tb = GH_DocumentObject.Menu_AppendTextItem(sub_menu.DropDown, value.ToString(), 
        // On press
        (GH_MenuTextBox s, KeyEventArgs e) =>
        {
          // Only a bare Return commits; unparsable text is ignored and the menu stays open.
          if (e.KeyCode == Keys.Return && e.Modifiers == 0)
          {
            if (!double.TryParse(tb.Text, out var parsed_value))
              return;

            // Re-check conditions once more at the time of the actual Return commit
            if ((!max_value.HasValue || parsed_value <= max_value) &&
              (!min_value.HasValue || parsed_value >= min_value))
            {
              on_commit(parsed_value);
              // Closes the whole context menu, not just the side menu.
              main_menu.Close();
            }
            else
            {
              if (max_value.HasValue && parsed_value > max_value)
                on_commit_failed?.Invoke(
                  $"Ignoring value {parsed_value} which is higher than the maximum allowed value of {max_value}.");
              else if (min_value.HasValue && parsed_value < min_value)
                on_commit_failed?.Invoke(
                  $"Ignoring value {parsed_value} which is lower than the minimum allowed value of {min_value}.");
            }
            return;
          }
          else if (e.KeyCode == Keys.Escape && e.Modifiers == 0)
          {
            on_cancel?.Invoke();
            main_menu.Close();
          }
        }, OnAddNumberInputSideMenuTextChanged(context, decimals, max_value, min_value, prevent_invalid_result), true);
      tb.CausesValidation = true;

      // Search for commit button within the list of already rendered children of the main menu
      ToolStripItem btn_commit = null;
      // If several items carry the commit text, the last one wins; if none does, hover tracking is
      // not wired up.
      for (var i = 0; i < sub_menu.DropDown.Items.Count; i++)
      {
        if (sub_menu.DropDown.Items[i].Text == COMMIT_BTN_TEXT)
          btn_commit = sub_menu.DropDown.Items[i];
      }

      if (btn_commit != null)
      {
        btn_commit.MouseEnter += (s, e) =>
        {
          context.MouseHoversOverCommit = true;
        };

        btn_commit.MouseLeave += (s, e) =>
        {
          context.MouseHoversOverCommit = false;
        };
      }

      return sub_menu;
    }

    private static GH_MenuTextBox.TextChangedEventHandler OnAddNumberInputSideMenuTextChanged(
      AddNumberInputSideMenuContext context, int? decimals, double? max_value, double? min_value,
      bool prevent_invalid_result)
    {
      // The last accepted text, used for reverting; before any valid edit, a revert empties the
      // box.
      string old_text = "";
      System.Drawing.Color? default_color = null;

      // The culture is read once when the menu is built, and both the separator check and
      // double.TryParse use the current culture.
      var culture = System.Globalization.CultureInfo.CurrentUICulture;
      var culture_number_format = culture.NumberFormat;

      return (GH_MenuTextBox sender, string new_text) =>
      {
        // The commit button
        var btn_commit = context.SubMenu.DropDown.Items.Count > 0
          ? context.SubMenu.DropDown.Items[1]
          : null;

        // Captured on the first change, before any red is applied, so it can later restore the
        // original colour.
        if (!default_color.HasValue)
          default_color = sender.TextBoxItem.ForeColor;

        #region Verify number of decimals

        // First check if number of max. decimals are reached
        if (decimals.HasValue)
        {
          // A separator at position 0 (e.g. ".5") is not checked. Example: decimals 2, "3.14159"
          // has the separator at 1, giving 7 - 1 - 1 = 5 decimals, which is rejected.
          var deci_seperator_index = sender.Text.IndexOf(culture_number_format.NumberDecimalSeparator);
          if (deci_seperator_index > 0)
          {
            var text_decimals = sender.Text.Length - deci_seperator_index - 1;

            if (text_decimals > decimals)
            {
              if (prevent_invalid_result)
              {
                sender.TextBoxItem.Text = old_text;
                sender.TextBoxItem.SelectionStart = old_text.Length;
                if (btn_commit != null)
                {
                  btn_commit.Enabled = true;
                  if (context.MouseHoversOverCommit)
                    btn_commit.Select();
                }
              }
              else
              {
                sender.TextBoxItem.ForeColor = System.Drawing.Color.Red;
                if (btn_commit != null)
                  btn_commit.Enabled = false;
              }

              // Returning here skips the range check below.
              return;
            }
          }
        }
        #endregion

        #region Verify conditions of textbox contents

        var val = 0.0;
        if (double.TryParse(new_text, out val))
        {
          // && binds tighter than ||, so this reads as (above max) or (below min).
          if (max_value.HasValue && val > max_value || min_value.HasValue && val < min_value)
          {
            if (prevent_invalid_result)
            {
              // Values above the maximum clamp to it; everything else out of range clamps to the
              // minimum.
              var clamped_value = max_value.HasValue && val > max_value ? max_value : min_value;
              sender.TextBoxItem.Text = clamped_value.ToString();
              sender.TextBoxItem.SelectionStart = clamped_value.ToString().Length;

              if (btn_commit != null)
                btn_commit.Enabled = true;
            }
            else
            {
              sender.TextBoxItem.ForeColor = System.Drawing.Color.Red;
              if (btn_commit != null)
                btn_commit.Enabled = false;
            }
          }
          else
          {
            // Only in-range, parsable text becomes the revert target.
            old_text = new_text;
            sender.TextBoxItem.ForeColor = default_color.Value;
            if (btn_commit != null)
              btn_commit.Enabled = true;
          }
        }
        else
        {
          if (prevent_invalid_result)
          {
            sender.TextBoxItem.Text = old_text;
            sender.TextBoxItem.SelectionStart = old_text.Length;
            if (btn_commit != null)
              btn_commit.Enabled = true;
          }
          else
          {
            sender.TextBoxItem.ForeColor = System.Drawing.Color.Red;
            if (btn_commit != null)
              btn_commit.Enabled = false;
          }
        }
        #endregion

        // Keeps the commit button selected while the pointer rests on it, after edits in the text
        // box.
        if(btn_commit != null && context.MouseHoversOverCommit && btn_commit.Enabled)
          btn_commit.Select();
      };
    }

    /// <summary>
    /// Adds a text-based text input field to the side of the context menu.
    /// </summary>
    /// <param name="main_menu">Context menu for components</param>
    /// <param name="title">The title of the context menu option</param>
    /// <param name="value">The current string or text value</param>
    /// <param name="keydown">Action handler during keydown</param>
    /// <param name="textchanged">Action handler when text input was entered</param>
    /// <param name="lockOnFocus"></param>
    /// <param name="tooltip">The tooltip to show on hover</param>
    public static ToolStripMenuItem AddTextEditItem(this ToolStripDropDown main_menu, string title, string value,
      GH_MenuTextBox.KeyDownEventHandler keydown = null,
      GH_MenuTextBox.TextChangedEventHandler textchanged = null,
      bool lockOnFocus = false, string tooltip = null)
    {
      ToolStripMenuItem item = GH_DocumentObject.Menu_AppendItem(main_menu, title);
      // Empty handlers are used when none are given, so the text item always receives delegates.
      GH_DocumentObject.Menu_AppendTextItem(item.DropDown, value, keydown ?? ((sender, e) => { }), textchanged ?? ((sender, new_text) => { }), lockOnFocus);
      if (!String.IsNullOrEmpty(tooltip))
      {
        item.ToolTipText = tooltip;
        item.AutoToolTip = false;
      }
      return item;
    }

    /// <summary>
    /// Adds a multi-line textbox to the main context menu
    /// </summary>
    /// <param name="main_menu">Context menu for components</param>
    /// <param name="data">The data structure, i.e. list of lists containing GH_Goo data</param>
    /// <param name="title">The title of the context menu option</param>
    /// <param name="onChange">Action handler when the data structure was updated</param>
    /// <param name="tooltip">The tooltip to show on hover</param>
    public static ToolStripMenuItem AddMultilineTextEditItem<T>(this ToolStripDropDown main_menu, GH_Structure<T> data, string title, Action onChange = null, string tooltip = null) where T : IGH_Goo
    {
      GH_MultilineGooEditor ed = new GH_MultilineGooEditor();
      ed.SetDataTree(data);
      ToolStripMenuItem item = GH_DocumentObject.Menu_AppendItem(main_menu, title);
      // The key handler writes edits back into the same data instance the caller passed in.
      GH_DocumentObject.Menu_AppendCustomItem(item.DropDown, ed, Create_Menu_MultiValueKeyDown<T>(data, onChange));
      if (!String.IsNullOrEmpty(tooltip))
      {
        item.ToolTipText = tooltip;
        item.AutoToolTip = false;
      }
      return item;
    }

    public static GH_MenuCustomControl.KeyDownEventHandler Create_Menu_MultiValueKeyDown<T>(GH_Structure<T> data, Action onChange) where T : IGH_Goo
    {
      return (sender, e) =>
      {
        switch (e.KeyCode)
        {
          case Keys.Return:
            if (sender.Control is GH_MultilineGooEditor editor)
            {
              var new_data = editor.GetDataTree<T>();
              // Clearing first replaces the contents instead of merging new branches onto old
              // ones; callers holding this structure see the update.
              data.Clear();
              data.MergeStructure(new_data);

              // Only Shift alone or Control alone closes the menus; plain Return applies the edit
              // and keeps the editor open.
              if (Control.ModifierKeys == Keys.Shift || Control.ModifierKeys == Keys.Control)
                sender.CloseEntireMenuStructure();

              // Runs after the data has been replaced, so the handler sees the new contents.
              onChange?.Invoke();
            }
            break;
          case Keys.Escape:
            sender.CloseEntireMenuStructure();
            break;
        }
      };
    }

    private class AddNumberInputSideMenuContext
    {
      public AddNumberInputSideMenuContext(ToolStripMenuItem sub_menu)
      {
        SubMenu = sub_menu;
      }

      public ToolStripMenuItem SubMenu { get; }
      public bool MouseHoversOverCommit { get; set; }
    }
  }

}
