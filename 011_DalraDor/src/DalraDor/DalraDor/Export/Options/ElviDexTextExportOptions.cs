/*
 * Builds an exporter options object for text-based export from three optional Grasshopper text
 * inputs: file extension, line ending and encoding. When the component is placed on the canvas,
 * each input gets a value list of its allowed choices. On each solve, the code starts from the
 * factory's default options and matches each text case-insensitively against fixed spellings to
 * pick an enum value. It then writes the options to the output that the base class registers. An
 * unrecognised value raises an error and ends the solve, so no options are output and the
 * remaining inputs are not read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using ElviDex.Public.Export;
using ElviDex.Public.Rhino.Export;

namespace DalraDor.Export.Option
{
  public class ElviDexTextExportOptions : ElviDexExportOptionsBase
  {
    #region Inputs
    /// <summary>
    /// These indices are set in RegisterInputParams and read in AddedToDocument and SolveInstance,
    /// so registration must run before either of those.
    /// </summary>
    int _idx_inp_extension;
    int _idx_inp_eol;
    int _idx_inp_encoding;
    #endregion

    /// <summary>
    /// Each entry has a matching branch in SolveInstance; an entry added here without a branch
    /// would be offered in the list but rejected at solve time.
    /// </summary>
    List<string> formatValueListOptions = new List<string> { "txt", "g", "gcode", "csv", "xml", "json", "ifc" };
    List<string> eolValueListOptions = ElviDexExportOptionsBase.ConvertEnumToList<TxtEndOfLine>();
    List<string> encodingValueListOptions = ElviDexExportOptionsBase.ConvertEnumToList<TxtEncoding>();

    public ElviDexTextExportOptions() : base(
      "Text Export Options",
      "ExportTxt",
      "Export to a text file and configure which export options to use.")
    {
    }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      _idx_inp_extension = pManager.AddTextParameter("Extension", "Ext", "Export file extension.", GH_ParamAccess.item, "txt");
      _idx_inp_eol = pManager.AddTextParameter("End of Line", "EoL", "Character encoding of line endings.", GH_ParamAccess.item, "CRLF");
      _idx_inp_encoding = pManager.AddTextParameter("Encoding", "E", "File encoding (ASCII or UTF-8).", GH_ParamAccess.item, "ASCII");

      // make parameters optional
      pManager[_idx_inp_extension].Optional = true;
      pManager[_idx_inp_eol].Optional = true;
      pManager[_idx_inp_encoding].Optional = true;
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      base.RegisterOutputParams(pManager);
    }

    /// <summary>
    /// Runs when the component is placed and uses the indices from registration to attach each
    /// choice list to its input.
    /// </summary>
    public override void AddedToDocument(GH_Document document)
    {
      AddValueListOptions(_idx_inp_extension, formatValueListOptions);

      AddValueListOptions(_idx_inp_eol, eolValueListOptions);
      AddValueListOptions(_idx_inp_encoding, encodingValueListOptions);

      base.AddedToDocument(document);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      IRhObjectExporterOptions options = SdForGhIocContainer.RhObjectExporterOptionsFactory.CreateDefaultOptions();

      options.SetExportFormat(ExportFormat.FormatTxt);

      // Starts as "txt", and the comparisons lowercase the text, so an input of "CSV" selects
      // FormatCsv.
      string stExt = "txt";
      DA.GetData(_idx_inp_extension, ref stExt);

      if (stExt.ToLower() == "txt")
      {
        options.SetExportFormat(ExportFormat.FormatTxt);
      }
      else if (stExt.ToLower() == "g")
      {
        options.SetExportFormat(ExportFormat.FormatG);
      }
      else if (stExt.ToLower() == "gcode")
      {
        options.SetExportFormat(ExportFormat.FormatGcode);
      }
      else if (stExt.ToLower() == "csv")
      {
        options.SetExportFormat(ExportFormat.FormatCsv);
      }
      else if (stExt.ToLower() == "xml")
      {
        options.SetExportFormat(ExportFormat.FormatXml);
      }
      else if (stExt.ToLower() == "json")
      {
        options.SetExportFormat(ExportFormat.FormatJson);
      }
      else if (stExt.ToLower() == "ifc")
      {
        options.SetExportFormat(ExportFormat.FormatIfc);
      }
      else
      {
        // Returning here skips SetData, so the output stays empty while the error shows.
        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Specified format has to be txt, g, gcode, csv, xml, json, or ifc.");
        return;
      }

      // Stays CRLF when no end-of-line value arrives and stEol remains null; for example, "Lf"
      // lowercases to "lf" and selects LF.
      TxtEndOfLine lineEnding = TxtEndOfLine.CRLF;   // default setting

      string stEol = null;
      DA.GetData(_idx_inp_eol, ref stEol);

      if (stEol != null)
      {
        string stEol_low = stEol.ToLower();
        if (stEol_low == "crlf")
        {
          lineEnding = TxtEndOfLine.CRLF;
        }
        else if (stEol_low == "lf")
        {
          lineEnding = TxtEndOfLine.LF;
        }
        else if (stEol_low == "cr")
        {
          lineEnding = TxtEndOfLine.CR;
        }
        else
        {
          this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "End of line has to be either CRLF, CR, or LF.");
          return;
        }
      }

      // Reached only after the line ending has been checked, so an invalid value never reaches the
      // options.
      options.SetExportOption("EndOfLine", lineEnding);

      // Stays ASCII when the encoding input gives no value and stEnc remains null.
      TxtEncoding encoding = TxtEncoding.ASCII;   // default setting

      string stEnc = null;
      DA.GetData(_idx_inp_encoding, ref stEnc);

      if (stEnc != null)
      {
        string stEnc_low = stEnc.ToLower();
        if (stEnc_low == "ascii")
        {
          encoding = TxtEncoding.ASCII;
        }
        else if (stEnc_low == "utf-8" || stEnc_low == "utf_8")
        {
          encoding = TxtEncoding.UTF_8;
        }
        else if (stEnc_low == "utf-8-no-bom" || stEnc_low == "utf_8_no_bom")
        {
          encoding = TxtEncoding.UTF_8_NO_BOM;
        }
        else
        {
          this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Specified encoding format is not supported");
          return;
        }

      }

      options.SetExportOption("Encoding", encoding);

      // Reached only when all three inputs have passed validation; _idxOutpOption is the output
      // index set by the base class.
      DA.SetData(_idxOutpOption, options);
    }

    protected override Bitmap Icon => Properties.Resources.text_export_options;

    /// <summary>
    /// Grasshopper identifies the component by this fixed GUID, so changing it would stop saved
    /// documents from matching their placed instances to this component.
    /// </summary>
    public override Guid ComponentGuid => new Guid("969f41a1-e380-43be-8c99-1e2aedc15124");
  }
}
