/*
 * Email export: adds Email, Subject and an optional Body input after the shared ones, and once the
 * base checks have run it validates these inputs with runtime messages only. The base registration
 * must run first, because the new inputs take the indices after Data, Format and Name and are kept
 * in their own fields. Email is required, and its first item must pass the external validity
 * check. Subject and Body get only remarks when empty, and Body also gets one when it lacks the
 * __PARAMS__ placeholder.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using System;
using System.Drawing;

namespace DalraDor
{
  [System.Obsolete( "Please use the updated component for email exports." )]
  public class ElviDexExportComponentEmailObsolete2
    : ElviDexExportComponentBaseObsolete2
  {
    /// <summary>
    /// Set by RegisterInputParams and read back in SolveInstance.
    /// </summary>
    private int _idx_inp_email;
    private int _idx_inp_subject;
    private int _idx_inp_text;

    public ElviDexExportComponentEmailObsolete2()
      : base( "ElviDexExportEmail", "SDExportEmail",
          "Use this component to define an export to be sent by email. In contrast to download exports, the exported data will not become accessible by the end users of ElviDex's viewer.\n\nThe nickname of this component will be shown in the export button of the viewer, please change it according to your liking." )
    {
    }

    public override GH_Exposure Exposure
    {
      get
      {
        return GH_Exposure.hidden;
      }
    }

    protected override void RegisterInputParams( GH_Component.GH_InputParamManager pManager )
    {
      base.RegisterInputParams( pManager );

      // Inputs
      _idx_inp_email = pManager.AddTextParameter( "Email", "E", "The email address to which the export should be sent.", GH_ParamAccess.list );
      // Email and Subject are not marked optional, so Grasshopper skips the solution and reports
      // missing data when either of them is unconnected.
      _idx_inp_subject = pManager.AddTextParameter( "Subject", "S", "The email subject which should be used.", GH_ParamAccess.list );
      _idx_inp_text = pManager.AddTextParameter( "Body", "B", "The email body which should be used. Use placeholder __PARAMS__ to include the " +
        "parameter names and values used for the export.", GH_ParamAccess.list );
      pManager[_idx_inp_text].Optional = true;
    }

    protected override void SolveInstance( IGH_DataAccess DA )
    {
      base.SolveInstance( DA );

      // Expect one email address string
      GH_Structure<GH_String> email_structure;
      if ( DA.GetDataTree( _idx_inp_email, out email_structure ) )
      {
        if ( email_structure.DataCount > 1 )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Warning,
            "Input E (Email) does not support multiple input items, the first value will be used." );
        }
        // The first non-null item is trimmed before the check, so surrounding spaces cause no
        // error. A tree that holds only nulls gets the same error as an invalid address.
        var email_item = email_structure.get_FirstItem( true );
        if ( email_item == null )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Error,
            "A valid email address must be specified for input E (Email)." );
        }
        else
        {
          var email = email_item.ToString().Trim();
          if ( !SdForGhIocContainer.EmailUtilities.EmailIsValid( email ) )
          {
            AddRuntimeMessage( GH_RuntimeMessageLevel.Error,
              "A valid email address must be specified for input E (Email)." );
          }
        }
      }

      GH_Structure<GH_String> subject_structure;
      if ( DA.GetDataTree( _idx_inp_subject, out subject_structure ) )
      {
        if ( subject_structure.DataCount > 1 )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Warning,
            "Input S (Subject) does not support multiple input items, the first value will be used." );
        }
        // An empty subject gets only a remark; a subject that is present is not checked further.
        var item = subject_structure.get_FirstItem( true );
        if ( item == null )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Remark,
            "Input S (Subject): A default email subject will be used." );
        }
      }

      // Body is an optional input
      GH_Structure<GH_String> body_structure;
      if ( DA.GetDataTree( _idx_inp_text, out body_structure ) )
      {
        if ( body_structure.DataCount > 1 )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Warning,
            "Input B (Body) does not support multiple input items, the first value will be used." );
        }
        var item = body_structure.get_FirstItem( true );
        if ( item != null )
        {
          // The check is case-sensitive, so '__params__' in the body is not recognised as the
          // placeholder.
          if ( !item.ToString().Contains( "__PARAMS__" ) )
          {
            AddRuntimeMessage( GH_RuntimeMessageLevel.Remark,
              "Input B (Body): Use placeholder __PARAMS__ to include the parameter names and values used for the export." );
            return;
          }
        }
        else
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Remark,
            "Input B (Body): A default email body will be used, showing parameter names and values used for the export." );
        }
      }
    }

    public override Guid ComponentGuid
    {
      get { return new Guid( "{9B85935D-20B2-4CE1-91C7-6AE4B5B7FA36}" ); }
    }

    protected override System.Drawing.Bitmap Icon
    {
      get
      {
        return DalraDor.Properties.Resources.sd_export_email_24x24;
      }
    }
  }

}
