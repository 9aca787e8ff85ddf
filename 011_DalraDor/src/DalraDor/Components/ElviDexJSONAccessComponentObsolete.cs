/*
 * Obsolete Grasshopper component that follows JavaScript-like address strings into parsed JSON
 * objects and returns what it finds as a data tree. SolveInstance reads both input lists and, for
 * every object i and address j, consumes the address one segment per iteration, either a bracketed
 * array index or a property name, for at most 20 steps. Each result lands on branch {i;j}, and
 * arrays reached at the end are expanded by listToTree and the recursive processOneObject into
 * deeper branches. A failing pair does not stop the run: it raises error messages and leaves a
 * null item on its branch.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor
{
  /// <summary>
  /// Obsolete component.
  /// </summary>
  [Obsolete( "Please use the updated AccessJSON component." )]
  public class OBSOLETE_20220202_ElviDexJSONAccessComponentObsolete : Grasshopper.Kernel.GH_Component
  {
    #region Voids
    /// <summary>
    /// Indices returned by the parameter managers, stored so SolveInstance reads and writes
    /// parameters by field rather than by fixed position.
    /// </summary>
    private int _idx_inp_object;
    private int _idx_inp_address;

    private int _idx_outp_custom_object;

    public OBSOLETE_20220202_ElviDexJSONAccessComponentObsolete() : base( "Access JSON", "AccessJSON", "Allows access to individual properties of an object output by a ElviDexJSONParse component.", "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200BJSON" ) { }

    /// <summary>
    /// Obsolete component.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams( GH_InputParamManager pManager )
    {
      // Both inputs use list access, so one SolveInstance call sees every object and every address
      // and can pair them all.
      _idx_inp_object = pManager.AddGenericParameter( "Object", "O", "Custom object parsed from JSON using a ElviDexJSONParse component.", GH_ParamAccess.list );
      _idx_inp_address = pManager.AddTextParameter( "AddressString", "A", "String defining which part of the object to access. Syntax equivalent to how you would access a member in JavaScript (e.g. .points[4] for the fifth member of an array called points).", GH_ParamAccess.list );
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams( GH_OutputParamManager pManager )
    {
      // Tree access is needed because each object/address pair gets its own branch, and array
      // results add deeper branches below it.
      _idx_outp_custom_object = pManager.AddGenericParameter( "Property", "P", "Chosen property of the JSON object.", GH_ParamAccess.tree );
    }

    /// <summary>
    /// Called when the node is triggered.
    /// </summary>
    protected override void SolveInstance( IGH_DataAccess DA )
    {
      try
      {
        // Clear out old values, just in case.
        List<string> addresses = new List<string>();
        // A missing address list ends the solution with a warning and no tree; the object input is
        // not read in that case.
        if( !DA.GetDataList( _idx_inp_address, addresses ) || addresses == null )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "AddressString input not found." );
          DA.SetData( _idx_outp_custom_object, null );
          return;
        }
        List<JObject> objects = new List<JObject>();
        if( !DA.GetDataList( _idx_inp_object, objects ) || objects == null )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "Object input not found." );
          DA.SetData( _idx_outp_custom_object, null );
          return;
        }
        DataTree<object> finalTree = new DataTree<object>();
        for( int i = 0; i < objects.Count; i++ )
        {
          object currentObject = objects[ i ];
          // A null object still yields one null item per address at {i;j}, so branch numbering
          // stays aligned with the inputs.
          if( currentObject == null )
          {
            for( int j = 0; j < addresses.Count; j++ )
            {
              List<int> path1 = new List<int>();
              path1.Add( i );
              path1.Add( j );
              finalTree.Add( null, new Grasshopper.Kernel.Data.GH_Path( path1.ToArray() ) );
            }
          }
          else
          {
            for( int j = 0; j < addresses.Count; j++ )
            {
              // Reset to the object for each address, because the walk below replaces
              // currentObject with each step's result.
              currentObject = objects[ i ];
              string oAddress = addresses[ j ];
              // Null addresses are skipped entirely, so no branch {i;j} is created for them.
              if( oAddress == null )
                continue;

              try
              {
                string txtAdd = " for address string number " + j.ToString() + " \"" + oAddress + "\"";
                bool finished = false;
                // Each iteration consumes one segment. Example: ".points[4]" loses its dot, takes
                // the name points and leaves "[4]"; the next iteration takes index 4 and leaves an
                // empty string, which triggers the output step.
                for( int it = 0; it < 20; it++ )
                {
                  // An empty address string throws on this Substring call and is handled by the
                  // catch below, which writes a null item for that pair.
                  if( oAddress.Substring( 0, 1 ) == "[" )
                  {
                    JArray oArray = currentObject as JArray;
                    if( !( currentObject is JArray ) )
                      throw new Exception( "[ found, but object is not array" + txtAdd );

                    int end = oAddress.IndexOf( "]" );
                    if( end < 0 )
                      throw new Exception( "[ found, but no ] found afterwards" + txtAdd );

                    // int.TryParse with default styles accepts surrounding spaces, so "[ 3 ]"
                    // reads as 3, while "[-1]" parses and is rejected by the next check.
                    string arrayIndexString = oAddress.Substring( 1, end - 1 );
                    int index = 0;
                    if( !int.TryParse( arrayIndexString, out index ) )
                      throw new Exception( "Value between brackets (" + arrayIndexString + ") could not be parsed to an integer index" + txtAdd );

                    if( index < 0 )
                      throw new Exception( "Specified index is < 0" + txtAdd );

                    if( oArray.Count < index + 1 )
                      throw new Exception( "Specified index is larger than array" + txtAdd );

                    // The remainder keeps everything after the first closing bracket, e.g.
                    // "[2][0]" becomes "[0]" for the next iteration.
                    if( oAddress.Length == end + 1 )
                      oAddress = "";
                    else
                      oAddress = oAddress.Substring( end + 1, oAddress.Length - end - 1 );

                    currentObject = oArray.ElementAt( index );

                  }
                  else if( oAddress.Length > 0 )
                  {
                    if( oAddress.Substring( 0, 1 ) == "." )
                      oAddress = oAddress.Substring( 1 );

                    // The name ends at the first dot or bracket, whichever comes first, or at the
                    // end: for "a[2].b" the bracket at 1 wins over the dot at 4, so the name is
                    // "a" and "[2].b" remains.
                    int pointIndex = oAddress.IndexOf( "." );
                    if( pointIndex < 0 )
                      pointIndex = oAddress.Length;

                    int braceIndex = oAddress.IndexOf( "[" );
                    if( braceIndex >= 0 && braceIndex < pointIndex )
                      pointIndex = braceIndex;

                    string attributeName = oAddress.Substring( 0, pointIndex );
                    if( attributeName.Length <= 0 )
                      throw new Exception( "Empty property name" + txtAdd );

                    // Wrapped Grasshopper objects are detected by type name only and unwrapped by
                    // reading their Value property through reflection.
                    if( currentObject.GetType().Name == "GH_ObjectWrapper" )
                      currentObject = currentObject.GetType().GetProperty( "Value" ).GetValue( currentObject, null );

                    JObject oJObj = currentObject as JObject;
                    if( !( currentObject is JObject ) )
                      throw new Exception( "Object not found" + txtAdd );

                    if( oJObj.Property( attributeName ) == null )
                      throw new Exception( "Property with name " + attributeName + " not found" + txtAdd );

                    if( oAddress.Length == pointIndex )
                      oAddress = "";
                    else
                      oAddress = oAddress.Substring( pointIndex, oAddress.Length - pointIndex );

                    currentObject = oJObj.Property( attributeName ).Value;
                    if( currentObject == null )
                      throw new Exception( "Error accessing property " + attributeName + txtAdd );
                  }

                  if( oAddress.Length < 1 )
                  {
                    List<int> path = new List<int>();
                    path.Add( i );
                    path.Add( j );
                    // Arrays are expanded by listToTree into items on {i;j} and nested arrays on
                    // deeper paths; anything else is added as one item, as the token itself rather
                    // than an unwrapped value.
                    if( currentObject is JArray )
                    {
                      JArray oArray = (JArray)currentObject;
                      // True keeps empty arrays as empty branches and turns non-JSON items into
                      // null entries.
                      bool noneAndHoles = true;
                      DataTree<object> list = listToTree( oArray, noneAndHoles, path );
                      finalTree.MergeTree( list );
                      finished = true;
                    }
                    else
                    {
                      finalTree.Add( currentObject, new Grasshopper.Kernel.Data.GH_Path( path.ToArray() ) );
                      finished = true;
                    }
                    break;
                  }
                }

                // Reached only when 20 segments were consumed without emptying the address; the
                // pair gets an error and a null item.
                if( !finished )
                {
                  AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "Property depth too high. Aborting." );
                  List<int> path = new List<int>();
                  path.Add( i );
                  path.Add( j );
                  finalTree.Add( null, new Grasshopper.Kernel.Data.GH_Path( path.ToArray() ) );
                }
              }
              catch( Exception ex )
              {
                // Each failing pair reports its own message plus its indices and gets a null item,
                // while the remaining addresses and objects continue.
                AddRuntimeMessage( GH_RuntimeMessageLevel.Error, ex.Message );
                AddRuntimeMessage( GH_RuntimeMessageLevel.Error, string.Format( "Error accessing address string number {0} in object number {1}", j, i ) );
                List<int> path = new List<int>();
                path.Add( i );
                path.Add( j );
                finalTree.Add( null, new Grasshopper.Kernel.Data.GH_Path( path.ToArray() ) );
              }
            }
          }
        }
        DA.SetDataTree( _idx_outp_custom_object, finalTree );
      }
      catch( Exception ex )
      {
        AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "Exception: " + ex.Message );
        DA.SetData( _idx_outp_custom_object, null );
        return;
      }
    }
    #endregion

    #region Custom
    /// <summary>
    /// Returns an image used for the component.
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Properties.Resources.AccessJSON_24;

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid => new Guid( "F025810A-FA8D-4A4C-AF9D-8C493415FFD5" );


    /// <summary>
    /// Wraps processOneObject with a fresh tree; a null array yields an empty tree rather than an
    /// exception.
    /// </summary>
    public DataTree<object> listToTree( JArray inputList, bool noneAndHoles, List<int> basePath )
    {

      DataTree<object> Tree = new DataTree<object>();

      if( inputList == null )
        return Tree;

      processOneObject( inputList, ref Tree, basePath, noneAndHoles );

      return Tree;
    }

    public void processOneObject( object input, ref DataTree<object> tree, List<int> track, bool noneAndHoles )
    {
      var path = new Grasshopper.Kernel.Data.GH_Path( track.ToArray() );

      var enumerable = input as System.Collections.IEnumerable;
      if( enumerable != null )
      {
        // A separate enumerator probes for emptiness so that an empty array can still leave an
        // empty branch when noneAndHoles is set.
        bool contains = enumerable.GetEnumerator().MoveNext();
        if( !contains && noneAndHoles == true )
        {
          tree.EnsurePath( path );
          return;
        }

        System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
        enumerator.Reset();
        int count = 0;
        while( enumerator.MoveNext() )
        {
          var thing = enumerator.Current;

          if( thing is JArray )
          {
            List<int> currentTrack = new List<int>( track );
            // The child's position, counted over every element, extends the path: [1,[2,3]] at
            // base {0;1} puts 1 on {0;1} and 2 and 3 on {0;1;1}.
            currentTrack.Add( count );
            processOneObject( thing, ref tree, currentTrack, noneAndHoles );
          }
          else if( thing is JObject )
          {
            JObject obj = (JObject)thing;
            tree.Add( obj, path );
          }
          else if( thing is JValue )
          {
            // JSON scalars are unwrapped to their plain .NET value, whereas JObjects are added
            // unchanged.
            JValue obj = (JValue)thing;
            tree.Add( obj.Value, path );
          }
          else
          {
            // Tokens of other kinds become nulls only when noneAndHoles is true; otherwise they
            // are dropped but still advance count.
            if( noneAndHoles == true )
            {
              tree.Add( null, path );
            }
          }

          count++;
        }
      }

    }
    #endregion
  }
}
