/*
 * Draws two small round buttons on a pass-through component: a down arrow at the bottom edge that
 * shows hidden parameters, and an up arrow at the top edge that hides unused ones. Left clicks on
 * them go to the owner's menu handlers. Layout sets each button's rectangle from the owner's state
 * and leaves it empty when the action is unavailable; every later step treats an empty rectangle
 * as no button. The buttons fade in with canvas zoom and grow as the cursor nears them, and mouse
 * moves repaint the surrounding area so the growth follows the cursor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;

namespace DalraDor.Components
{
    internal class PassThroughComponentAttributes : GH_ComponentAttributes
    {
        /// <summary>
        /// Zoom levels bounding the fade: buttons are fully opaque at 3 and above and invisible at
        /// 2 and below.
        /// </summary>
        private const float ZOOM_FADE_VISIBLE = 3f;
        private const float ZOOM_FADE_HIDDEN = 2f;
        /// <summary>
        /// Canvas-unit distance within which a button starts to grow, reaching MAX_SCALE times its
        /// size at its centre.
        /// </summary>
        private const float PROXIMITY_RADIUS = 25f;
        private const float MAX_SCALE = 2.2f;
        private const float BUTTON_RADIUS = 1.5f;

        private RectangleF _btnExpand;
        private RectangleF _btnCollapse;
        /// <summary>
        /// Remembers whether the last mouse move was near a button. One more repaint then happens
        /// after the cursor leaves, so the button shrinks back.
        /// </summary>
        private bool _wasInProximity;

        private PassThroughComponent MyOwner => Owner as PassThroughComponent;

        /// <summary>
        /// Built once around the origin and shared by every instance; DrawButton moves and scales
        /// them into place.
        /// </summary>
        private static readonly GraphicsPath _arrowDown = CreateArrow(true);
        private static readonly GraphicsPath _arrowUp = CreateArrow(false);
        private static readonly GraphicsPath _circle = CreateCircle();

        public PassThroughComponentAttributes(PassThroughComponent owner) : base(owner) { }

        private static GraphicsPath CreateCircle()
        {
            var path = new GraphicsPath();

            path.AddEllipse(-BUTTON_RADIUS, -BUTTON_RADIUS, BUTTON_RADIUS * 2, BUTTON_RADIUS * 2);

            return path;
        }

        private static GraphicsPath CreateArrow(bool isDown)
        {
            var path = new GraphicsPath();
            // Makes a chevron 1.3 wide and 0.65 tall, fitting inside the circle of radius 1.5.
            float sizeX = 0.65f;

            if (isDown)
            {
                path.AddLines(new PointF[]
                {
                    new(-sizeX, -sizeX / 2),
                    new(0f, sizeX / 2),
                    new(sizeX, -sizeX / 2)
                });
            }
            else
            {
                path.AddLines(new PointF[]
                {
                    new(-sizeX, sizeX / 2),
                    new(0f, -sizeX / 2),
                    new(sizeX, sizeX / 2)
                });
            }

            return path;
        }

        private int GetAlpha(float zoom)
        {
            if (zoom >= ZOOM_FADE_VISIBLE)
            {
                return 255;
            }

            if (zoom <= ZOOM_FADE_HIDDEN)
            {
                return 0;
            }

            // Linear fade: zoom 2.5 gives 0.5 and alpha 127.
            float alphaVal = (zoom - ZOOM_FADE_HIDDEN) / (ZOOM_FADE_VISIBLE - ZOOM_FADE_HIDDEN);

            return (int)(255 * alphaVal);
        }

        protected override void Layout()
        {
            base.Layout();

            // Types that can never hide anything get no buttons.
            if (!MyOwner.HasAnyRemovableParameter())
            {
                _btnExpand = RectangleF.Empty;
                _btnCollapse = RectangleF.Empty;
                return;
            }

            bool canShowMore = MyOwner.Params.Input.Count < MyOwner.TotalParamCount
                               || MyOwner.Params.Output.Count < MyOwner.TotalParamCount;
            bool isCollapseAvailable = MyOwner.CanHideAnyParameter();

            // Both buttons are centred horizontally on the inner body. The expand button sits
            // inside the bottom edge of the full bounds and the collapse button inside the top
            // edge.
            float centerX = m_innerBounds.X + m_innerBounds.Width / 2f;

            if (canShowMore)
            {
                _btnExpand = new RectangleF(
                    centerX - BUTTON_RADIUS,
                    Bounds.Bottom - BUTTON_RADIUS * 2,
                    BUTTON_RADIUS * 2,
                    BUTTON_RADIUS * 2);

            }
            else
            {
                _btnExpand = RectangleF.Empty;
            }

            if (isCollapseAvailable)
            {
                _btnCollapse = new RectangleF(
                    centerX - BUTTON_RADIUS,
                    Bounds.Top,
                    BUTTON_RADIUS * 2,
                    BUTTON_RADIUS * 2);
            }
            else
            {
                _btnCollapse = RectangleF.Empty;
            }
        }

        public override void SetupTooltip(PointF point, GH_TooltipDisplayEventArgs e)
        {
            // Faded-out buttons cannot be hit, so the normal tooltip appears. With no active
            // canvas, zoom 1 is assumed, which lies below the fade range.
            float zoom = Instances.ActiveCanvas?.Viewport.Zoom ?? 1f;
            if (GetAlpha(zoom) == 0)
            {
                base.SetupTooltip(point, e);
                return;
            }

            if (IsHit(point, _btnExpand))
            {
                e.Title = "Show Parameters";
                e.Text = "Show all available parameters.";
            }
            else if (IsHit(point, _btnCollapse))
            {
                e.Title = "Hide Parameters";
                e.Text = "Hide unused parameters.";
            }
            else
            {
                base.SetupTooltip(point, e);
            }
        }

        private float GetDistance(PointF p, RectangleF bounds)
        {
            if (bounds.IsEmpty)
            {
                return float.MaxValue;
            }

            // Measures distance to the rectangle's centre. Empty rectangles report float.MaxValue,
            // so they are never near or hit.
            float centerX = bounds.X + bounds.Width / 2f;
            float centerY = bounds.Y + bounds.Height / 2f;
            return (float)Math.Sqrt(Math.Pow(p.X - centerX, 2) + Math.Pow(p.Y - centerY, 2));
        }

        private float GetScale(PointF mousePos, RectangleF bounds)
        {
            float dist = GetDistance(mousePos, bounds);
            if (dist >= PROXIMITY_RADIUS)
            {
                return 1.0f;
            }

            // Grows linearly as the cursor approaches: 12.5 units away gives proximity 0.5 and
            // scale 1 + 1.2 × 0.5 = 1.6.
            float proximity = 1.0f - (dist / PROXIMITY_RADIUS);

            return 1.0f + ((MAX_SCALE - 1.0f) * proximity);
        }

        private bool IsHit(PointF mousePos, RectangleF bounds)
        {
            if (bounds.IsEmpty)
            {
                return false;
            }

            float dist = GetDistance(mousePos, bounds);
            float scale = GetScale(mousePos, bounds);
            // The hit circle grows with the drawn button, so at the centre its radius is 1.5 × 2.2
            // = 3.3 canvas units.
            float scaledRadius = (bounds.Width / 2f) * scale;
            return dist <= scaledRadius;
        }

        public override GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            float alpha = GetAlpha(sender.Viewport.Zoom);
            if (alpha > 0)
            {
                // While near a button, and once more on leaving, repaints the component bounds
                // inflated by the proximity radius, which covers the enlarged buttons.
                bool inProximity = (!_btnExpand.IsEmpty && GetDistance(e.CanvasLocation, _btnExpand) < PROXIMITY_RADIUS)
                                   || (!_btnCollapse.IsEmpty && GetDistance(e.CanvasLocation, _btnCollapse) < PROXIMITY_RADIUS);

                if (inProximity || _wasInProximity)
                {
                    var dirtyRect = Bounds;
                    dirtyRect.Inflate(PROXIMITY_RADIUS, PROXIMITY_RADIUS);
                    sender.Invalidate(Rectangle.Round(dirtyRect));
                }

                _wasInProximity = inProximity;
            }

            return base.RespondToMouseMove(sender, e);
        }

        public override GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            float alpha = GetAlpha(sender.Viewport.Zoom);

            // Clicks act only while the buttons are visible; returning Handled ends processing of
            // the click here.
            if (e.Button == MouseButtons.Left && alpha > 0)
            {
                if (IsHit(e.CanvasLocation, _btnExpand))
                {
                    MyOwner.ShowMoreParameters_Clicked(sender, e);
                    return GH_ObjectResponse.Handled;
                }

                if (IsHit(e.CanvasLocation, _btnCollapse))
                {
                    MyOwner.HideUnusedParameters_Clicked(sender, e);
                    return GH_ObjectResponse.Handled;
                }
            }

            return base.RespondToMouseDown(sender, e);
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);

            if (channel == GH_CanvasChannel.Objects)
            {
                int alpha = GetAlpha(canvas.Viewport.Zoom);
                if (alpha == 0)
                {
                    return;
                }

                // Render receives no mouse event, so the cursor's screen position is converted to
                // canvas coordinates.
                var localMouse = canvas.PointToClient(Cursor.Position);
                var mousePos = new PointF(localMouse.X, localMouse.Y);
                canvas.Viewport.Unproject(ref mousePos);

                if (!_btnExpand.IsEmpty)
                {
                    DrawButton(graphics, _btnExpand, true, GetScale(mousePos, _btnExpand), alpha);
                }

                if (!_btnCollapse.IsEmpty)
                {
                    DrawButton(graphics, _btnCollapse, false, GetScale(mousePos, _btnCollapse), alpha);
                }
            }
        }

        private void DrawButton(Graphics g, RectangleF bounds, bool isDown, float scale, int alpha)
        {
            float centerX = bounds.X + bounds.Width / 2f;
            float centerY = bounds.Y + bounds.Height / 2f;

            // Clamped to the 0–255 range Color.FromArgb accepts.
            alpha = Math.Max(0, Math.Min(255, alpha));

            // The expand button is black with a white arrow; the collapse button is white with a
            // black arrow.
            using (var fillBrush = new SolidBrush(Color.FromArgb(alpha, isDown ? Color.Black : Color.White)))
            using (var edgePen = new Pen(Color.FromArgb(alpha, Color.Black), 0.5f))
            using (var arrowPen = new Pen(Color.FromArgb(alpha, isDown ? Color.White : Color.Black), 0.5f))
            {
                // The transform is saved and restored so the scaling here does not affect later
                // drawing.
                var state = g.Save();

                g.TranslateTransform(centerX, centerY);
                g.ScaleTransform(scale, scale);

                g.FillPath(fillBrush, _circle);
                g.DrawPath(edgePen, _circle);

                var arrow = isDown ? _arrowDown : _arrowUp;
                g.DrawPath(arrowPen, arrow);

                g.Restore(state);
            }
        }
    }
}
