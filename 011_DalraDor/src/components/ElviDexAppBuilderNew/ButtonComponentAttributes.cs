/*
 * Adds a clickable button strip below a Grasshopper component's standard body. Layout may first
 * widen the body to a minimum width, then places the button rectangle under it and grows the
 * bounds to include it. Render and both mouse handlers read that stored rectangle, so they rely on
 * Layout having run. A left click inside it invokes the supplied callback, and hovering shows a
 * Windows Forms tooltip when tooltip text is given.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using System.Windows.Forms.VisualStyles;
using System;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.Kernel.Attributes;

namespace DalraDor.Components
{
  internal class ButtonComponentAttributes : GH_ComponentAttributes
  {
    private RectangleF _buttonBounds;
    private const int BUTTON_HEIGHT = 22;
    private const int BUTTON_PADDING = 3;
    private readonly string _buttonText;
    private readonly Action _onClick;
    private readonly float _minWidth;
    /// <summary>
    /// The constructor always overwrites this default with its own argument.
    /// </summary>
    private readonly float _minWidthSplit = 0.5f;

    private Font _font;

    public ButtonComponentAttributes(GH_Component owner, string buttonText, Action onClick, float minWidth = 0, float minWidthSplit = 0.5f, float fontSize = 3.5f, string toolTip = null) : base(owner)
    {
      _buttonText = buttonText;
      _onClick = onClick;
      _minWidth = minWidth;
      _minWidthSplit = minWidthSplit;
      _font = GH_FontServer.NewFont(_fontFamily, fontSize, FontStyle.Regular);
      _toolTip = toolTip;
    }

    protected override void Layout()
    {
      base.Layout();
      // Adjust min width before anything else
      RectangleF rec = Bounds;
      if (_minWidth > 0 && rec.Width < _minWidth)
      {
        float widthDiff = _minWidth - rec.Width;
        // The split sets how much of the extra width goes to the left. For example, width 100,
        // minimum 160 and split 0.5 give a difference of 60, so X moves left by 30 and each side
        // gains 30; split 0 grows only to the right.
        rec = new RectangleF(rec.X - _minWidthSplit * widthDiff, rec.Y, _minWidth, rec.Height);
        Bounds = rec;
      }

      // Create button bounds
      RectangleF buttonBounds = new RectangleF(rec.Left + BUTTON_PADDING,
                                              rec.Bottom,
                                              rec.Width - 2 * BUTTON_PADDING,
                                              BUTTON_HEIGHT);

      // Adjust button bounds
      _buttonBounds = buttonBounds;

      // Adjust overall bounds
      rec = RectangleF.Union(rec, new RectangleF(rec.Left,
                                            rec.Top,
                                            rec.Width,
                                            rec.Height + BUTTON_HEIGHT + BUTTON_PADDING));
      // The union rectangle contains rec, so this just extends the bounds downward by 25 (button
      // height plus padding) to cover the button.
      Bounds = rec;
    }

    protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
    {
      base.Render(canvas, graphics, channel);

      // Drawing only on the Objects channel paints the button once per frame, over the body that
      // the base class has drawn.
      if (channel == GH_CanvasChannel.Objects)
      {
        var capsule = GH_Capsule.CreateTextCapsule(_buttonBounds,
                                                    _buttonBounds,
                                                    GH_Palette.Normal,
                                                    _buttonText,
                                                    _font,
                                                    1,
                                                    0);
        // Passing the selected and locked state makes the button's shading match the component's.
        capsule.Render(graphics, Selected, Owner.Locked, false);
        // A new capsule is created on every render, so it is disposed right away.
        capsule.Dispose();
      }
    }

    public override GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, Grasshopper.GUI.GH_CanvasMouseEvent e)
    {
      if (e.Button == MouseButtons.Left)
      {
        if (_buttonBounds.Contains(e.CanvasLocation))
        {
          _onClick?.Invoke();
          // Handled is returned even when no callback was given, so the base handler never also
          // processes a click inside the button.
          return GH_ObjectResponse.Handled;

        }
      }

      return base.RespondToMouseDown(sender, e);
    }

    private readonly string _toolTip;
    private bool _mouseOverButton;
    private ToolTip _winFormsToolTip;
    
    private static FontFamily _fontFamily = FontFamily.GenericSansSerif;

    public override GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e)
    {
      // Without tooltip text, hover tracking is skipped entirely.
      if (!string.IsNullOrEmpty(_toolTip))
      {
        bool isOverButton = _buttonBounds.Contains(e.CanvasLocation);
        // _mouseOverButton records only the entering and leaving transitions, so the tooltip is
        // shown once on entry rather than on every move.
        if (isOverButton && !_mouseOverButton)
        {
          _mouseOverButton = true;
          if (_winFormsToolTip == null)
          {
            _winFormsToolTip = new ToolTip();
          }

          Point mouse = sender.PointToClient(Cursor.Position);
          // The tooltip appears 20 pixels above the cursor and lasts 5000 ms.
          _winFormsToolTip.Show(_toolTip, sender, mouse.X, mouse.Y - 20, 5000);
        }
        else if (!isOverButton && _mouseOverButton)
        {
          _mouseOverButton = false;
          _winFormsToolTip?.Hide(sender);
        }
      }

      return base.RespondToMouseMove(sender, e);
    }
  }
}
