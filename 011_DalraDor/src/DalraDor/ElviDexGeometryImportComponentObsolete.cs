/*
 * Hidden Grasshopper component that takes a URI string, fetches its bytes over HTTP(S), from S3 or
 * from a local file, and turns them into Grasshopper geometry. The URI path must end in .obj or
 * .dxf, and a content type, taken from the HTTP response or derived from the path, picks the
 * parser. DXF data is buffered in memory, loaded with netDxf and flattened entity by entity into
 * one list, while OBJ text is decoded and loaded as a single mesh. Problems become runtime
 * messages, and any opened stream is disposed in the finally block.
 */
using System;
using System.IO;
using System.Net.Http;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino;
using Rhino.Geometry;

using static ElviDex.Public.Grasshopper.Utils.IocContainer;
using NetDxfExtensions;

namespace DalraDor
{
	[Obsolete("Use ElviDexGeometryImportComponent")]
	public class ElviDexGeometryImportComponentObsolete : GH_Component
	{
		

		/// <summary>
		/// Input and output indices are assigned during parameter registration and read back in
		/// SolveInstance.
		/// </summary>
		int _idx_inp_url;

		int _idx_out_geometry;
		int _idx_out_material;

		public ElviDexGeometryImportComponentObsolete()
		  : base("ElviDexGeometryImport", "SDGeometryImport", "Imports geometry from a URI, for the moment OBJ files and DXF files are supported.", "ElviDex", "Data input")
		{
		}

		public override GH_Exposure Exposure
		{
			get
			{
				// Hidden exposure keeps the component off the toolbar while existing definitions
				// that reference its Guid can still load it.
				return GH_Exposure.hidden;
			}
		}

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			_idx_inp_url = pManager.AddTextParameter("URI", "U", "The URI to import from.", GH_ParamAccess.item);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			_idx_out_geometry = pManager.AddGenericParameter("Object", "O", "The imported object.", GH_ParamAccess.list);
			_idx_out_material = pManager.AddGenericParameter("Material", "M", "The imported material definition. Not implemented yet.", GH_ParamAccess.list);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			// Both outputs are cleared first, so every early return below leaves them null.
			DA.SetData(_idx_out_geometry, null);
			DA.SetData(_idx_out_material, null);

			string url = null;
			if(!DA.GetData(_idx_inp_url, ref url) || url == null)
			{
				this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "URI string not found.");
				return;
			}

			// invalid url
			if(url.Length <= 0)
			{
				// An empty string returns without any runtime message.
				return;
			}

			// download file from uri
			Uri uri = new Uri(url);

			if(!uri.AbsolutePath.EndsWith(".obj", StringComparison.InvariantCultureIgnoreCase)
				&& !uri.AbsolutePath.EndsWith(".dxf", StringComparison.InvariantCultureIgnoreCase))
			{
				this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Supported file formats: OBJ, DXF");
				return;
			}

			Stream stream = null;
			string content_type = null;

			try
			{
				if(uri.Scheme == "http" || uri.Scheme == "https")
				{
					using(HttpClient client = new HttpClient())
					{
						client.DefaultRequestHeaders.AcceptEncoding.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue("gzip"));
						client.DefaultRequestHeaders.AcceptEncoding.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue("deflate"));
						// RunSync blocks until the download finishes, and the body is copied into
						// a MemoryStream so it stays readable after the response is disposed.
						AsyncHelper.RunSync(async () => {
							using(var response = await client.GetAsync(uri))
							{
								if(response.IsSuccessStatusCode)
								{
									stream = new MemoryStream();
									(await response.Content.ReadAsStreamAsync()).CopyTo(stream);
									// The position is rewound so later readers start at the first
									// byte.
									stream.Position = 0;
									// This stays null when the server sends no Content-Type, which
									// triggers the extension fallback below.
									content_type = response.Content.Headers.ContentType?.MediaType;
									return;

								}
								// A non-success status is thrown and reaches the catch, for
								// example "Exception: Download failed, status code NotFound: Not
								// Found".
								throw new Exception(String.Format("Download failed, status code {0}: ", response.StatusCode) + response.ReasonPhrase);
							}
						});
					}
				}
				else if(uri.Scheme == "s3")
				{
					// AWS S3
					var s3client = (Amazon.S3.IAmazonS3)AwsClientFactoryPublic.GetS3Client();
					if(s3client == null)
					{

						this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not get client for AWS S3.");
						return;
					}
					var request = new Amazon.S3.Model.GetObjectRequest
					{
						BucketName = uri.Host,
						Key = uri.AbsolutePath.Substring(1),
					};

					var response = AsyncHelper.RunSync(() => s3client.GetObjectAsync(request));

					// S3 and file branches leave content_type null, so the type always comes from
					// the file extension.
					stream = response.ResponseStream;
				}
				else if(uri.Scheme == "file" && !InstanceInfoAwsPublic.RunningOnEC2)
				{
					this.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "File URIs are not supported when running your model on ElviDex.");

					string path = uri.LocalPath;
					// replace dir separator chars
					path = path.Replace("/", "\\");

					stream = File.OpenRead(path);
				}
				else
				{
					// This branch also handles file URIs when the code runs on EC2.
					this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "URI scheme not supported.");
					return;
				}


				// A missing, binary or text/plain type is replaced by one mapped from the path
				// extension.
				if(content_type == null || AssetUtilities.IsBinaryContentType(content_type) || content_type.StartsWith("text/plain"))
				{
					// if no content-type defined, or content type is octet stream, guess content-type from file extension using MimeMapping
					content_type = AssetUtilities.ContentTypeFromFileName(uri.AbsolutePath);
					if(content_type == null)
					{
						this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Content-Type could not be determined.");
						return;
					}
				}


				// If the type matches neither the DXF list nor the OBJ prefix, nothing beyond the
				// earlier null outputs is set and no message is shown.
				if(content_type == "application/dxf"
				 || content_type == "application/x-autocad"
				 || content_type == "application/x-dxf"
				 || content_type == "drawing/x-dxf"
				 || content_type == "image/vnd.dxf"
				 || content_type == "image/x-autocad"
				 || content_type == "image/x-dxf"
				 || content_type == "zz-application/zz-winassoc-dxf")
				{
					// read DXF document
					netDxf.DxfDocument doc = null;

					// The source is copied into a seekable memory stream in 1024-byte chunks
					// before netDxf loads it; the source is closed once copying ends.
					using(MemoryStream s = new MemoryStream())
					{
						// buffered read from stream response, dxf Loading
						byte[] buffer = new byte[1024];
						var bytes = stream.Read(buffer, 0, buffer.Length);
						while(bytes > 0)
						{
							s.Write(buffer, 0, bytes);
							bytes = stream.Read(buffer, 0, buffer.Length);
						}
						stream.Close();
						s.Seek(0, SeekOrigin.Begin);

						// read DXF document
						doc = netDxf.DxfDocument.Load(s);
						if(doc == null)
						{
							throw new Exception("Loading of Dxf document failed.");
						}
					}

					

					// and add dxf to the file output list
					var result = new System.Collections.Generic.List<IGH_GeometricGoo>();

					// add all geometry types that are supported in GH
					foreach(var cnt in doc.Points)
					{
						// The output list keeps a fixed order: points, lines, polylines,
						// lightweight polylines, arcs, circles, splines, meshes, polyface meshes,
						// then 3D faces.
						result.Add(cnt.Position.ToGhPoint());
					}

					foreach(var cnt in doc.Lines)
					{
						result.Add(cnt.ToGhCurve());
					}

					foreach(var cnt in doc.Polylines)
					{
						result.Add(cnt.ToGhCurve());
					}

					foreach(var cnt in doc.LwPolylines)
					{
						result.Add(cnt.ToGhCurve());
					}

					foreach(var cnt in doc.Arcs)
					{
						result.Add(cnt.ToGhArc());
					}

					foreach(var cnt in doc.Circles)
					{
						result.Add(cnt.ToGhCurve());
					}

					foreach(var cnt in doc.Splines)
					{
						result.Add(cnt.ToGhCurve());
					}

					foreach(var cnt in doc.Meshes)
					{
						result.Add(cnt.ToGhMesh());
					}

					foreach(var cnt in doc.PolyfaceMeshes)
					{
						result.Add(cnt.ToGhMesh());
					}

					foreach(var cnt in doc.Faces3d)
					{
						result.Add(cnt.ToGhMesh());
					}



					DA.SetDataList(_idx_out_geometry, result);
				}
				else if(content_type.StartsWith("application/wavefront-obj"))
				{
					// decompress data and convert to string
					string encoding = "";
					// DecodeStreamData returns the text and fills encoding by reference; that
					// value is shown as a warning when decoding fails and as a remark otherwise.
					string data = AssetUtilities.DecodeStreamData(stream, content_type, ref encoding);
					if(data == null || data.Length == 0)
					{
						if(encoding?.Length > 0)
						{
							this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Data could not be decoded: " + encoding);
						}
						else
						{
							this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Data could not be decoded.");
						}

						return;
					}
					else if(encoding?.Length > 0)
					{
						this.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, encoding);
					}

					// The OBJ path outputs one mesh with normals recomputed, not a list like the
					// DXF path.
					var mesh = SdForGhIocContainer.ObjLoader.Load(data);
					mesh.Normals.ComputeNormals();
					DA.SetData(_idx_out_geometry, mesh);
				}
			}
			catch(Exception e)
			{
				this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Exception: " + e.Message);
				// Geometry is reset to null so partial DXF results are not kept after an
				// exception.
				DA.SetData(_idx_out_geometry, null);
				return;
			}
			finally
			{
				// Disposal here covers every branch, including the DXF path where the stream has
				// already been closed.
				if(stream != null)
					stream.Dispose();
			}
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.sd_import_24x24;
			}
		}

		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("2A64EA1E-4FE1-4951-8A44-581F623B3743"); }
		}
	}
}
