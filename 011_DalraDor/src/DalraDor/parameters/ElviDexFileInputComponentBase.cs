/*
 * Loads one file for a Grasshopper component and passes it as a stream to the HandleDataStream
 * hook that derived components override. SolveInstance picks the source in this order: a debug
 * CustomStream with a content type wins outright; otherwise the first item of the U input is
 * parsed, and a non-empty CustomUri replaces it. http/https, s3 and file URIs are opened as
 * streams. The result is then checked for length, allowed content type and Content-Encoding, and
 * gzip or deflate bodies are decoded under the MaximumFileSize cap. Most failure paths call
 * HandleDataStream with nulls. The allowed and selected MIME lists are normalized through the
 * asset utilities, saved by Write, restored by Read and edited from the context menu.
 */
using DalraDor.ContextMenu;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Aws.ClientFactory;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Interfaces.Model;
using ElviDex.Public.Rhino.Ui;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Threading.Tasks;
using GH_IO.Serialization;
using ElviDex.Common.Asset;
using System.IO.Compression;
using Amazon.S3;
using Amazon.S3.Model;
using System.Text.RegularExpressions;
using System.Text;

namespace DalraDor
{
  /// <summary>
  /// Derived classes supply only the consuming side, by overriding HandleDataStream. This base
  /// decides where the bytes come from and whether they are accepted.
  /// </summary>
  public abstract class ElviDexFileInputComponentBase : GH_Component, ISdFileInput
  {
    #region FIELDS AND PROPERTIES

    /// <summary>
    /// Resolved in the constructor and used to normalize, expand and repair content types.
    /// </summary>
    private ElviDex.Common.Assets.IAssetUtilities AssetUtilities;
    /// <summary>
    /// Used only for s3 URIs, to obtain the client passed to GetObjectAsync.
    /// </summary>
    private IAwsClientFactoryPublic AwsClientFactoryPublic;

    /// <summary>
    /// AssetUtilities must be assigned before the format lists, because both list setters call
    /// NormalizeContentTypes. When allowed_file_formats_ is null, both lists stay empty.
    /// </summary>
    public ElviDexFileInputComponentBase( string name, string nickname, string description, List<string> allowed_file_formats_ = null )
      : base( name, nickname, description, "ElviDex", "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BInputs" )
    {
      AwsClientFactoryPublic = SdForGhIocContainer.Container.Resolve<IAwsClientFactoryPublic>();
      AssetUtilities = SdForGhIocContainer.AssetUtilities;
      // Kept so SolveInstance can tell whether the user has renamed the component.
      defaultNickname = nickname;
      if ( allowed_file_formats_ != null )
      {
        allowed_file_formats = allowed_file_formats_;
        // Runs after the allowed list is set, because this setter keeps only entries already
        // present in _allowed_file_formats.
        selected_file_formats = allowed_file_formats;
      }
    }

    /// <summary>
    /// Read only inside RegisterOutputParams. IdxFilenameOutput is meaningful only if this was true
    /// when that method ran.
    /// </summary>
    protected bool RegisterFilenameOutput { get; set; } = false;
    protected int IdxFilenameOutput { get; private set; }

    protected virtual string getDefaultUriParamDescription { get => "The default URI to read from if no file is set."; }

    private string defaultNickname;

    /// <summary>
    /// Index returned when the U input is registered, and read back in SolveInstance.
    /// </summary>
    private int _idx_inp_default_uri;

    private List<string> _allowed_file_formats = new List<string>();
    private List<string> allowed_file_formats
    {
      get => _allowed_file_formats;
      set
      {
        _allowed_file_formats = NormalizeContentTypes(value);
      }
    }

    /// <summary>
    /// Expands the given types with AlternativeContentTypes (second argument true) and maps each
    /// one to its content-type data. Entries with no UserFriendlyUIName are dropped, and the MIME
    /// type of each survivor is returned.
    /// </summary>
    private List<string> NormalizeContentTypes( List<string> contentTypes )
    {
      return AssetUtilities.AlternativeContentTypes( contentTypes, true )
                         .Select( x => AssetUtilities.ContentTypeDataFromMimeType( x ) )
                         .Where( d => !String.IsNullOrEmpty( d.UserFriendlyUIName ) )
                         .Select( d => d.MIMEType ).ToList();
    }

    private List<string> _selected_file_formats = new List<string>();
    /// <summary>
    /// Normalizes the assigned list, then filters it against _allowed_file_formats. Assigning it
    /// before the allowed list is filled therefore yields an empty selection.
    /// </summary>
    private List<string> selected_file_formats
    {
      get => _selected_file_formats;
      set
      {
        var normalized = NormalizeContentTypes( value );
        _selected_file_formats = normalized.Where( x => _allowed_file_formats.Contains( x ) ).ToList();
      }
    }

    /// <summary>
    /// This expanded form of the selection is what SolveInstance compares incoming content types
    /// against and passes to FixGenericContentType.
    /// </summary>
    public List<string> SelectedContentTypes => AssetUtilities.AlternativeContentTypes( _selected_file_formats, true ).ToList();

    /// <summary>
    /// In bytes. The default 52428800 is 50 × 1024 × 1024. The setter does not clamp; the menu
    /// limits input to maximum_file_size_max.
    /// </summary>
    public int MaximumFileSize { get => _maximum_file_size; set => _maximum_file_size = value; }

    private int _maximum_file_size = 52428800;
    /// <summary>
    /// 1073741824 is 1024 × 1024 × 1024, the upper bound offered by the size menu.
    /// </summary>
    private int _maximum_file_size_max = 1073741824;
    private int _default_file_size_max = 52428800;

    public int maximum_file_size_max { get => _maximum_file_size_max; }
    public int default_file_size_max { get => _default_file_size_max; }

    /// <summary>
    /// Debug override that replaces whatever the U input supplies.
    /// </summary>
    public string CustomUri { get; set; }
    /// <summary>
    /// Used only when CustomStreamContentType is also non-empty. SolveInstance never disposes it,
    /// so it stays available for later solves until cleared.
    /// </summary>
    public System.IO.Stream CustomStream { get; set; }
    public string CustomStreamContentType { get; set; }
    public string CustomFilename { get; set; }
    
    public void Expire()
    {
      // Passing false marks the component expired without itself recomputing the document.
      ExpireSolution( false );
    }

    public Guid ParameterId => InstanceGuid;

    #endregion
    #region MAIN COMPONENT LOGIC

    /// <summary>
    /// Receives either a readable stream plus its content type and filename, or all nulls to signal
    /// failure. For URI sources the stream is disposed as soon as this returns, so implementations
    /// must finish reading first.
    /// </summary>
    protected virtual void HandleDataStream( IGH_DataAccess DA, Stream stream, string content_type, string filename = null )
    {
    }

    protected override void RegisterInputParams( GH_InputParamManager pManager )
    {
      // Tree access lets SolveInstance see every item and warn when more than one is given.
      _idx_inp_default_uri = pManager.AddTextParameter( "URI", "U", getDefaultUriParamDescription, GH_ParamAccess.tree );
      pManager[ _idx_inp_default_uri ].Optional = true;
    }

    protected override void RegisterOutputParams( GH_OutputParamManager pManager )
    {
      if ( RegisterFilenameOutput )
      {
          IdxFilenameOutput = pManager.AddTextParameter("Filename", "F", "Name of the file", GH_ParamAccess.item);
      }
    }

    /// <summary>
    /// Counts bytes before writing each chunk and throws once the running total passes the limit.
    /// With limit 52428800, the read that pushes the total past 50 MiB throws before that chunk is
    /// written. This bounds the decompressed size, which Content-Length (the encoded size) does
    /// not.
    /// </summary>
    private static void CopyWithLimit( Stream source, Stream destination, long limit )
    {
      var buffer = new byte[ 81920 ];
      long total = 0;
      int read;
      while ( ( read = source.Read( buffer, 0, buffer.Length ) ) > 0 )
      {
        total += read;
        if ( total > limit )
          throw new InvalidDataException( "Decoded content exceeds maximum file size." );
        destination.Write( buffer, 0, read );
      }
    }

    /// <summary>
    /// Tries the filename* form first, then the quoted filename form; unquoted values return null.
    /// For `attachment; filename*=UTF-8''na%C3%AFve.txt`, charset is "UTF-8" and the raw name
    /// "na%C3%AFve.txt" is URL-decoded to bytes and read as "naïve.txt". An empty charset defaults
    /// to utf-8.
    /// </summary>
    protected string ParseFileNameFromContentDisposition( string contentDisposition )
    {
      if ( string.IsNullOrWhiteSpace( contentDisposition ) )
        return null;

      string filename_normal_pattern = @"filename=""(?<filename>[^""]+)""";      
      string filename_star_pattern = @"filename\*\s*=\s*(?<charset>[^\']+)?\'[^\']*\'(?<filename>[^\;]+)";

      Match match = Regex.Match( contentDisposition, filename_star_pattern, RegexOptions.IgnoreCase );
      if ( match.Success )
      {
        string charset = match.Groups["charset"].Value;
        string filename = match.Groups["filename"].Value;
        if ( string.IsNullOrEmpty( charset ) ) charset = "utf-8";

        try
        {
          var bytes = System.Web.HttpUtility.UrlDecodeToBytes( filename );
          return Encoding.GetEncoding( charset ).GetString( bytes );
        }
        catch ( ArgumentException )
        {
          var bytes = System.Web.HttpUtility.UrlDecodeToBytes( filename );
          return Encoding.UTF8.GetString( bytes );
        }
          
      }

      Match match_norm = Regex.Match( contentDisposition, filename_normal_pattern, RegexOptions.IgnoreCase );
      if ( match_norm.Success )
        return match_norm.Groups[ "filename" ].Value;

      return null;
    }

    protected override void SolveInstance( IGH_DataAccess DA )
    {
      // Stays a remark only, so an unrenamed component still loads its file.
      if ( NickName == defaultNickname )
      {
        Message = "Change my name!";
        AddRuntimeMessage( GH_RuntimeMessageLevel.Remark, "Please change the nickname of this component according to your liking, it will appear in ElviDex's viewer." );
      }
      else
      {
        Message = "";
      }

      // Override if custom data stream is set

      if ( CustomStream != null && !String.IsNullOrEmpty( CustomStreamContentType ) )
      {
        // The debug remark is shown only when RunningOnEC2 is false.
        if ( !SdForGhIocContainer.InstanceInfoAwsPublic.RunningOnEC2 )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Remark, "Using debug data. Right-click and choose \"Clear debug data\" to revert to default behavior." );
        }

        try
        {
          // Rewinds so each solve reads the debug stream from the start. A non-seekable stream is
          // passed on from wherever it was left.
          if ( CustomStream.CanSeek ) CustomStream.Seek( 0, SeekOrigin.Begin );

          HandleDataStream( DA, CustomStream, CustomStreamContentType, CustomFilename );
        }
        catch ( Exception ex )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "Could not read from debug data: " + ex.ToString() );
          HandleDataStream( DA, null, null, null );
        }
        // Returns before the URI path, so U and CustomUri are ignored while a debug stream is set.
        return;
      }

      System.Uri uri = null;

      // get U input

      GH_Structure<GH_String> param_uri;
      if ( DA.GetDataTree<GH_String>( _idx_inp_default_uri, out param_uri ) )
      {
        if ( param_uri.DataCount > 1 )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "Input U (URI) does not support multiple input items, the first value will be used." );
        }
        // Passing true skips null entries, so the first non-null string in the tree is used.
        GH_String uri_str = param_uri.FirstItem(true);
        if ( uri_str != null )
        {
          string uri_str_value = uri_str.ToString();
          if ( uri_str_value.Length > 0 )
          {
            try
            {
              uri = new System.Uri( uri_str_value );
              if ( (
                     ( uri.Scheme.Equals( "s3" ) && !uri.Host.EndsWith( "externalgeometry" ) ) ||
                     ( uri.Scheme.Equals( "file" ) ) )
                    && SdForGhIocContainer.InstanceInfoAwsPublic.RunningOnEC2 )
              {
                AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "URI scheme not allowed when running on server." );
                uri = null;
              }
            }
            catch ( Exception )
            {
              AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "The URI is not valid." );
              uri = null;
            }
          }
        }
      }

      // Override if custom uri is set

      if ( !String.IsNullOrEmpty( CustomUri ) )
      {
        if ( !SdForGhIocContainer.InstanceInfoAwsPublic.RunningOnEC2 )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Remark, "Using debug data. Right-click and choose \"Clear debug data\" to revert to default behavior." );
        }

        // Takes precedence over a valid U value as well as replacing a missing or invalid one.
        uri = new System.Uri( CustomUri );
      }

      if ( uri == null )
      {
        AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "Please provide a valid URI for local testing (http://…, https://…, or file:///c:/…)" );

        HandleDataStream( DA, null, null, null );
        return;
      }

      // Declared outside the try so the finally block can dispose whichever stream ends up here.
      Stream stream = null;

      try
      {
        string content_encoding = "";
        string content_type = null;
        string filename = null;
        // Stays 0 when the source reports no length, which the check below rejects.
        long content_length = 0;

        // --------------------------------
        // load by URI scheme

        if ( uri.Scheme.Equals( "http", StringComparison.OrdinalIgnoreCase ) || uri.Scheme.Equals( "https", StringComparison.OrdinalIgnoreCase ) )
        {
          using ( var client = new HttpClient() )
          {
            // Accept-Encoding is set by hand, so an encoded body is kept as sent and decoded below
            // according to Content-Encoding.
            client.DefaultRequestHeaders.AcceptEncoding.Add( new System.Net.Http.Headers.StringWithQualityHeaderValue( "gzip" ) );
            client.DefaultRequestHeaders.AcceptEncoding.Add( new System.Net.Http.Headers.StringWithQualityHeaderValue( "deflate" ) );
            client.DefaultRequestHeaders.UserAgent.Add( new System.Net.Http.Headers.ProductInfoHeaderValue( "ElviDex", SdForGhIocContainer.Version ) );

            // RunSync blocks the solve until the download completes.
            SdForGhIocContainer.AsyncHelper.RunSync( new Func<Task>( async () =>
            {
              using ( var response = await client.GetAsync( uri ) )
              {
                if ( response.IsSuccessStatusCode )
                {
                  // The body is copied into memory so it outlives the disposed response. Position
                  // is reset so readers start at byte 0.
                  stream = new MemoryStream();
                  ( await response.Content.ReadAsStreamAsync() ).CopyTo( stream );
                  stream.Position = 0;
                  content_type = response.Content.Headers.ContentType?.MediaType;
                  if ( response.Content.Headers.ContentLength.HasValue )
                    content_length = response.Content.Headers.ContentLength.Value;
                  content_encoding = response.Content.Headers.ContentEncoding.FirstOrDefault();
                  filename = response.Content.Headers.ContentDisposition?.FileNameStar ?? response.Content.Headers.ContentDisposition?.FileName;
                  if ( filename == null )
                    filename = uri.Segments.LastOrDefault();
                }
                else
                  throw new Exception( $"Download failed, status code {response.StatusCode}: " + response.ReasonPhrase );
              }
            } ) );
          }
        }
        else if ( uri.Scheme.Equals( "s3", StringComparison.OrdinalIgnoreCase ) )
        {
          IAmazonS3 s3client = (IAmazonS3)AwsClientFactoryPublic.GetS3Client();
          if ( s3client == null )
          {
            AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "Could not get client for AWS S3." );

            HandleDataStream( DA, null, null, null );
            return;
          }
          GetObjectRequest request = new GetObjectRequest
          {
            BucketName = uri.Host,
            Key = uri.AbsolutePath.Substring( 1 ) // skip leading "/"
          };

          GetObjectResponse response = SdForGhIocContainer.AsyncHelper.RunSync( () => s3client.GetObjectAsync( request ) );

          // Read straight from S3 without buffering; the finally block disposes it.
          stream = response.ResponseStream;
          content_type = response.Headers.ContentType;
          content_length = response.Headers.ContentLength;
          content_encoding = response.Headers.ContentEncoding;
          // S3 returns Content-Disposition as a raw header string, hence the local parser.
          filename = ParseFileNameFromContentDisposition( response.Headers.ContentDisposition );
          if ( filename == null )
            filename = uri.Segments.LastOrDefault();
        }
        else if ( uri.Scheme.Equals( "file", StringComparison.OrdinalIgnoreCase ) )
        {
          // Emitted even when the file is read successfully.
          AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "File URIs are not supported when running your model on ElviDex." );

          // Percent-escapes such as %20 become spaces before the path reaches the file system.
          string filepath = System.Uri.UnescapeDataString( uri.AbsolutePath );

          // Adjust directory separator depending on the OS

          if ( Environment.OSVersion.Platform != PlatformID.Unix && Environment.OSVersion.Platform != PlatformID.MacOSX )
            filepath = filepath.Replace( "/", "\\" );

          try
          {
            System.IO.FileInfo fi = new FileInfo( filepath );
            // FileInfo.Length throws for a missing file, which the catch below reports.
            content_length = fi.Length;
            stream = System.IO.File.OpenRead( filepath );
            filename = fi.Name;
          }
          catch ( Exception ex )
          {
            AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "File could not be read: " + filepath + Environment.NewLine + ex.Message );
            HandleDataStream( DA, null, null, null );
            return;
          }
        }
        else
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "URI scheme not supported: " + uri.Scheme );
          HandleDataStream( DA, null, null, null );
          return;
        }

        // Empty files and HTTP responses without a Content-Length header both end here.
        if ( content_length <= 0 )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "Content-Length missing." );
          HandleDataStream( DA, null, null, null );
          return;
        }

        // For encoded content this compares the encoded size; the decoded size is capped
        // separately by CopyWithLimit.
        if ( content_length > MaximumFileSize )
        {
          AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "Content-Length exceeds maximum file size." );
          HandleDataStream( DA, null, null, null );
          return;
        }

        // Lowercased so the comparisons with the selected MIME types below are case-insensitive.
        if ( content_type != null )
          content_type = content_type.ToLower();

        // S3 uploads from external geometry operator will return "application/binary"

        if ( !uri.Scheme.Equals( "s3", StringComparison.OrdinalIgnoreCase ) )
        {
          // Generic types (none, binary per IsBinaryContentType, or text/plain) get a second guess
          // against the selected types. The guess first uses the resolved filename, then the URI
          // path.
          if ( content_type == null || AssetUtilities.IsBinaryContentType( content_type ) || content_type.StartsWith( "text/plain" ) )
          {
            // Check if we can recover from a file that was uploaded with a binary / plain content type
            // Prefer to use the filename, if it exists and is valid (retrieved from Content-Meta).
            // Fall back to the filename from the URI only otherwise.

            string fixedContentType = AssetUtilities.FixGenericContentType( content_type, filename, SelectedContentTypes, out string reason );

            // If neither the filename nor the content meta type could be matched to a content type,
            // try again using the URI filename. This will only fix content types if the file was uploaded
            // via the temporary URLs, else it will just fail again.

            if ( fixedContentType == null )
            {
              fixedContentType = AssetUtilities.FixGenericContentType( content_type, uri.AbsolutePath, SelectedContentTypes, out reason );
            }

            // The type is replaced only when a match is found; any explanation returned in reason
            // is surfaced as a warning.
            if ( fixedContentType != null )
            {
              content_type = fixedContentType;
              if ( reason != null )
                AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, reason );
            }
          }
        }

        // For example, "text/plain; charset=utf-8" becomes "text/plain".
        var stripped_content_type = content_type.Split( ';' )[ 0 ];  // remove Content-Type arguments, if any

        if ( !SelectedContentTypes.Contains( stripped_content_type ) )
        {
          // An empty selection gets a warning asking the user to choose formats; any other
          // mismatch is an error.
          if ( SelectedContentTypes.Count == 0 )
            AddRuntimeMessage( GH_RuntimeMessageLevel.Warning, "Please double click the component and select at least one file format" );
          else
            AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "File format " + content_type + " denied, accepted formats: " + String.Join( ",", SelectedContentTypes ) );

          HandleDataStream( DA, null, null, null );
          return;
        }

        if ( !String.IsNullOrEmpty( content_encoding ) )
        {
          var decoded_stream = new MemoryStream();
          // The comparison is exact, so only the lowercase tokens gzip and deflate are decoded;
          // any other value is rejected below.
          if ( content_encoding == "gzip" )
          {
            // Disposing the decompressor also closes the encoded source stream, so only
            // decoded_stream stays open afterwards.
            using ( GZipStream gzip_stream = new GZipStream( stream, CompressionMode.Decompress ) )
            {
              CopyWithLimit( gzip_stream, decoded_stream, MaximumFileSize );
            }
          }
          else if ( content_encoding == "deflate" )
          {
            using ( DeflateStream gzip_stream = new DeflateStream( stream, CompressionMode.Decompress ) )
            {
              CopyWithLimit( gzip_stream, decoded_stream, MaximumFileSize );
            }
          }
          else
          {
            AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "Content-Encoding " + content_encoding + " is not supported." );
            HandleDataStream( DA, null, null, null );
            return;
          }
          // Swapping the variable makes the finally block dispose the decoded copy.
          stream = decoded_stream;
          stream.Position = 0;
        }

        // Trim(null) removes surrounding whitespace, then quotes are removed: ` "model.3dm" `
        // becomes `model.3dm`.
        if ( filename != null )
          filename = filename.Trim( null ).Trim( '"' );

        HandleDataStream( DA, stream, content_type, filename );

        return;
      }
      catch ( Exception e )
      {
        // Catches HTTP status failures, S3 errors and the size-limit exception from CopyWithLimit,
        // and reports the full exception text.
        AddRuntimeMessage( GH_RuntimeMessageLevel.Error, "Could not read from URI: " + e.ToString() );
        HandleDataStream( DA, null, null, null );
        return;
      }
      finally
      {
        if ( stream != null )
        {
          stream.Dispose();
          stream = null;
        }
      }
    }
#endregion

    public override bool IsPreviewCapable
    {
      get { return false; }
    }

    #region UI

    /// <summary>
    /// The selection is stored as one comma-joined string, which Read splits on ',' again.
    /// </summary>
    public override bool Write( GH_IO.Serialization.GH_IWriter writer )
    {
      writer.SetInt32( "maximum_file_size", MaximumFileSize );
      writer.SetString( "selected_file_formats", string.Join( ",", selected_file_formats ) );
      return base.Write( writer );
    }

    public override bool Read( GH_IO.Serialization.GH_IReader reader )
    {
      // If a key is missing, the values from the constructor are kept.
      int size = 0;
      if ( reader.TryGetInt32( "maximum_file_size", ref size ) )
        MaximumFileSize = size;

      string file_formats = null;
      if ( reader.TryGetString( "selected_file_formats", ref file_formats ) )
      {
        string[] format_list = file_formats.Split( ',' );
        // Entries not in the allowed list are dropped here; the setter then normalizes and filters
        // again.
        selected_file_formats = format_list.Where( f => allowed_file_formats.Contains( f ) ).ToList();
      }

      return base.Read( reader );
    }

    public override void AppendAdditionalMenuItems( ToolStripDropDown main_menu )
    {
      base.AppendAdditionalMenuItems( main_menu );

      // Labels take the form "Name files (*.ext)". The combo box handler maps them back through
      // ContentTypeDataFromUIFriendlyName.
      var allowed_file_formats_udn = allowed_file_formats.Select( x => AssetUtilities.ContentTypeDataFromMimeType( x ) ).Select( d => d.UserFriendlyUIName + " files (*." + d.FileExtension + ")" ).ToList();
      var selected_file_formats_udn = selected_file_formats.Select( x => AssetUtilities.ContentTypeDataFromMimeType( x ) ).Select( d => d.UserFriendlyUIName + " files (*." + d.FileExtension + ")" ).ToList();

      main_menu.AddSeparator();

      try
      {
        // Accepts values up to maximum_file_size_max and recomputes the component once a size is
        // entered.
        main_menu.AddNumberInputSideMenu( "Set Maximum File Size", MaximumFileSize,
          result_value =>
          {
            MaximumFileSize = (int)result_value;
            ExpireSolution( false );
          },
          failed_reason =>
          {
            AddRuntimeMessage( GH_RuntimeMessageLevel.Error, failed_reason );
          },
          null, maximum_file_size_max, 0, 2, false );

        main_menu.AddComboBoxSideMenu( "Add File Formats", allowed_file_formats_udn, selected_file_formats_udn,
          ( selected, item ) =>
          {
            // This edits _selected_file_formats directly, bypassing the normalizing setter. The
            // change takes effect at the next solve, since SolveInstance reads this list each
            // time.
            string mime_type = AssetUtilities.ContentTypeDataFromUIFriendlyName( item ).MIMEType;
            if ( selected )
              _selected_file_formats.Add( mime_type );
            else
              _selected_file_formats.Remove( mime_type );

            // Marks the document modified so the new selection is saved by Write.
            var document = OnPingDocument();
            if ( document != null )
              document.IsModified = true;
          }
        );

        // The button appears only while a debug stream or debug URI is active.
        if ( ( CustomStream != null && !String.IsNullOrEmpty( CustomStreamContentType ) ) || !String.IsNullOrEmpty( CustomUri ) )
        {
          main_menu.AddButton( "Clear debug data", ( _, __ ) =>
          {
            CustomStream = null;
            CustomStreamContentType = null;
            CustomFilename = null;
            CustomUri = null;
            ExpireSolution( false );
            // Schedules a new solution after a 1 ms delay, so the cleared overrides take effect
            // without further user action.
            OnPingDocument().ScheduleSolution( 1 );
          } );
        }
      }
      catch ( Exception ex )
      {
        // Errors raised while building the menu are shown to the user rather than propagated to
        // Grasshopper.
        RhinoUiUtils.DisplayError( ex, null );
      }
    }
    #endregion
  }
}
