/*
 * Assigns each selected mesh texture coordinates that point at one texel of a color palette image,
 * so that a palette texture shows the mesh's color. RunCommand lets the user pick meshes and set
 * two toggles. It then works out one color per mesh from the object, layer or material and passes
 * that color, or each vertex color, to ColorPaletteTextureCoordinatesFromColor. That method maps
 * an RGB value to a UV position in a square palette of 4096 or 256 pixels. An edited copy of each
 * mesh then replaces the original geometry, and the two toggle fields live on the single command
 * instance, so each run starts with the previous run's choices.
 */
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace LordaRio
{
    [Guid("3CE5E751-76A2-4ED8-A71E-BFC5B7DE0365")]
    public class ElviDexColorPaletteTextureCoordinatesCommand : Command
    {
        /// <summary>
        /// Public constructor
        /// </summary>
        public ElviDexColorPaletteTextureCoordinatesCommand()
        {
            Instance = this;
        }

        /// <summary>
        /// The only instance of this command.
        /// </summary>
        public static ElviDexColorPaletteTextureCoordinatesCommand Instance
        {
            get; private set;
        }

        /// <summary>
        /// Returns the command name
        /// </summary>
        public override string EnglishName
        {
            get { return "sdColorPaletteTextureCoordinates"; }
        }

        #region Variables
        /// <summary>
        /// Starting state of the ColorPaletteBits toggle, kept between runs; true selects the 24
        /// bit palette of 4096 by 4096 pixels, false the 16 bit palette of 256 by 256 pixels.
        /// </summary>
        private bool mbUse24bitPalette = false;
        /// <summary>
        /// Starting state of the ColorSource toggle, kept between runs; when true every mesh takes
        /// its diffuse material color, and object and layer colors are ignored.
        /// </summary>
        private bool mbColorSourceIsMaterial = false;
        #endregion

        /// <summary>
        /// Command
        /// </summary>
        /// <param name="doc">Rhino document</param>
        /// <param name="mode">Run mode</param>
        /// <returns>Command result</returns>
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // Toggle between 16 and 24 bit palette
            var toggle16or24Bit = new OptionToggle(mbUse24bitPalette, "16", "24");

            // Toggle whether the color is derived from the material or the meshcolor
            var toggleColorSource = new OptionToggle(mbColorSourceIsMaterial, "DisplayColor", "Material");

            var go = new GetObject();
            go.SetCommandPrompt("Select meshes for setting texture coordinates");
            go.GeometryFilter = Rhino.DocObjects.ObjectType.Mesh;
            go.AddOptionToggle("ColorPaletteBits", ref toggle16or24Bit);
            go.AddOptionToggle("ColorSource", ref toggleColorSource);
            // Whole mesh objects are selected, and the settings below keep an existing selection
            // in place so that it survives option clicks.
            go.GroupSelect = true;
            go.SubObjectSelect = false;
            go.EnableClearObjectsOnEntry(false);
            go.EnableUnselectObjectsOnExit(false);
            go.DeselectAllBeforePostSelect = false;

            bool bHavePreselectedObjects = false;
            while (true)
            {
                // Asks for at least one object with no upper limit (0); clicking an option returns
                // Option, after which preselection is switched off and the prompt repeats with the
                // objects already collected still held.
                GetResult res = go.GetMultiple(1, 0);
                if (res == GetResult.Option)
                {
                    go.EnablePreSelect(false, true);
                    continue;
                }
                else if (res == GetResult.Object)
                {
                    // Preselected objects come back without a prompt, so the loop runs once more
                    // to show the prompt and let the options be changed; because clearing on entry
                    // is disabled, the preselected objects stay in the list.
                    if (go.ObjectsWerePreselected)
                    {
                        bHavePreselectedObjects = true;
                        go.EnablePreSelect(false, true);
                        continue;
                    }
                }
                else
                    return Result.Cancel;
                // Objects picked interactively end the loop, while any other result, such as
                // Escape, cancels the command.
                break;
            }

            if (bHavePreselectedObjects)
            {
                // Unselect on exit was disabled, so preselected objects are unselected here by
                // hand after the get.
                for (int i = 0; i < go.ObjectCount; i++)
                {
                    var obj = go.Object(i).Object();
                    if (null != obj)
                        obj.Select(false);
                }
                doc.Views.Redraw();
            }

            // Storing the toggle results makes the next run start from them.
            mbUse24bitPalette = toggle16or24Bit.CurrentValue;
            mbColorSourceIsMaterial = toggleColorSource.CurrentValue;

            if (mbUse24bitPalette)
            {
                RhinoApp.WriteLine($"Setting texture coordinates for color palette with 24 bits.");
                RhinoApp.WriteLine($"Use the following texture image: rgb_24bits_palette.png");
            }
            else
            {
                RhinoApp.WriteLine($"Setting texture coordinates for color palette with 16 bits.");
                RhinoApp.WriteLine($"Use the following texture image: rgb_16bits_palette.png");
            }

            // Only references whose object still exists and is a MeshObject are collected; any
            // other objects are skipped without a message.
            List<Tuple<ObjRef, MeshObject>> objrefMeshTupels = new List<Tuple<ObjRef, MeshObject>>();
            for (int i = 0; i < go.ObjectCount; i++)
            {
                var objref = go.Object(i);

                var obj = objref.Object();
                if (null == obj)
                    continue;

                MeshObject meshObject = obj as MeshObject;
                if (null == meshObject)
                    continue;

                objrefMeshTupels.Add(new Tuple<ObjRef, MeshObject>(objref, meshObject));
            }

            foreach (var objrefMeshTupel in objrefMeshTupels)
            {
                var objref = objrefMeshTupel.Item1;
                var meshObject = objrefMeshTupel.Item2;

                // Get color, by layer, by object, from material or default
                Color color = Color.FromArgb(10, 18, 198);
                // The fixed color set above is kept only if none of the branches below assigns a
                // color; layer and parent color sources both read the layer color.
                bool bUseMaterialForColor = mbColorSourceIsMaterial;
                if (!bUseMaterialForColor)
                {
                    var attributes = meshObject.Attributes;
                    if (attributes.ColorSource == Rhino.DocObjects.ObjectColorSource.ColorFromObject)
                    {
                        // Color from object
                        color = attributes.ObjectColor;
                    }
                    else if (attributes.ColorSource == Rhino.DocObjects.ObjectColorSource.ColorFromLayer ||
                                attributes.ColorSource == Rhino.DocObjects.ObjectColorSource.ColorFromParent)
                    {
                        // Color by layer
                        color = doc.Layers[attributes.LayerIndex].Color;
                    }
                    else if (attributes.ColorSource == Rhino.DocObjects.ObjectColorSource.ColorFromMaterial)
                    {
                        // A material color source falls through to the material path even when the
                        // ColorSource toggle chose the display color.
                        bUseMaterialForColor = true;
                    }
                }
                if (bUseMaterialForColor)
                {
                    // The color comes from the diffuse color of the front material.
                    var material = meshObject.GetMaterial(true);
                    color = material.DiffuseColor;
                }

                // A copy is edited, and the document changes only through Replace below.
                var mesh = meshObject.MeshGeometry.DuplicateMesh();

                // Convert color to texture coordinates
                var globalMeshTextureCoordinates = ColorPaletteTextureCoordinatesFromColor(color, mbUse24bitPalette);

                // Per-vertex coordinates are used only when every vertex has a color; otherwise
                // all vertices get the single coordinate derived from the object color.
                if (mesh.VertexColors.Count == mesh.Vertices.Count)
                {
                    // set per-vertex texture coordinates
                    for (int i = 0; i < mesh.VertexColors.Count; i++)
                    {
                        mesh.TextureCoordinates.SetTextureCoordinate(i, ColorPaletteTextureCoordinatesFromColor(mesh.VertexColors[i], mbUse24bitPalette));
                    }
                }
                else
                {
                    // set global texture coordinates
                    if (mbUse24bitPalette)
                    {
                        // Multiplying by the palette size prints the texel position, for example
                        // 868.5 when X is 868.5/4096.
                        RhinoApp.WriteLine($"Using mesh global texture coordinates ({globalMeshTextureCoordinates.X * 4096},{globalMeshTextureCoordinates.Y * 4096}).");
                    }
                    else
                    {
                        RhinoApp.WriteLine($"Using mesh global texture coordinates ({globalMeshTextureCoordinates.X * 256},{globalMeshTextureCoordinates.Y * 256}).");
                    }
                    for (int i = 0; i < mesh.Vertices.Count; i++)
                    {
                        mesh.TextureCoordinates.SetTextureCoordinate(i, globalMeshTextureCoordinates);
                    }
                }

                // The edited copy replaces the geometry of the selected object in the document.
                doc.Objects.Replace(objref, mesh);
            }

            doc.Views.Redraw();
            return Result.Success;
        }

        /// <summary>
        /// Converts a color to an x/y position in a color palette..
        /// The color palette has either 4096 x 4096 or 256 x 256 pixels.
        /// The resulting position in the color palette depends on the number of colors in the color palette.
        /// </summary>
        /// <param name="meshColor">Color</param>
        /// <param name="mbUse24bitPalette">true if the color palette has 4096 x 4096 pixels</param>
        /// <returns>Texture Coordinates</returns>
        private Point2f ColorPaletteTextureCoordinatesFromColor(System.Drawing.Color meshColor, bool mbUse24bitPalette)
        {
            Point2f textureCoordinates = new Point2f(0.0f, 0.0f);

            if (mbUse24bitPalette)
            {
                // The 24 bit palette is a 16 by 16 grid of 256 pixel tiles: the low four bits of
                // blue pick the tile column, 15 minus the high four bits picks the tile row, green
                // gives the column inside the tile and inverted red gives the row; adding 0.5 aims
                // at the texel center.
                float fR = 255 - meshColor.R;
                float fG = meshColor.G;
                float fB = meshColor.B;
		        // For example, R=0, G=100, B=35 gives fR=255, so X=(0.5+100+3*256)/4096=868.5/4096
		        // and Y=(0.5+255+(15-2)*256)/4096=3583.5/4096.
		        textureCoordinates.X = (0.5f + fG + ((fB % 16) * 256)) / 4096;
		        textureCoordinates.Y = (0.5f + fR + ((15 - (float)Math.Floor(fB / 16)) * 256)) / 4096;
            }
            else
            {
                // Convert color to grid indices (0-255 to 0-31 for R/B, 0-255 to 0-63 for G)
                float fR = (float)Math.Round((meshColor.R * 31f) / 255f);
                // Each channel is scaled and rounded, for example R=128 gives round(15.56)=16;
                // green is inverted first, so G=255 gives 0 and G=0 gives 63.
                float fG = (float)Math.Round(((255 - meshColor.G) * 63f) / 255f);
                float fB = (float)Math.Round((meshColor.B * 31f) / 255f);

                // Direct mapping without dithering (5-bit R/B, 6-bit G)
		        textureCoordinates.X = (0.5f + fB + ((3 - (fR % 8)) * 32)) / 256;
		        // For example, R=0, G=255, B=0 gives fR=fG=fB=0, so X=(0.5+0+3*32)/256=96.5/256
		        // and Y=(0.5+0+3*64)/256=192.5/256.
		        textureCoordinates.Y = (0.5f + fG + ((3 - (float)Math.Floor(fR / 8)) * 64)) / 256;
            }

            return textureCoordinates;
        }
    }
}
