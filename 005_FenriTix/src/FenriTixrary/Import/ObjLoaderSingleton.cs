/*
 * Parses OBJ text into Rhino meshes, either one mesh for the whole file or one mesh per "g" group.
 * Both string entry points lowercase the text and split it into lines. Each line is then split on
 * spaces and dispatched on its first token; "usemtl" and "mtllib" are recognized but ignored, and
 * unknown keywords fall through silently. Vertex positions, optional integer RGB colors, normals
 * and texture coordinates are collected in file order, and faces with three or four corners become
 * mesh faces. Malformed lines throw ArgumentException rather than making a method return false.
 */
using Rhino.Geometry;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Linq;
using System.Drawing;


namespace ElviDex.Public.Rhino.Import {

  /// <summary>
  /// Holds no fields, so no state carries over between calls and each call builds its meshes from
  /// scratch.
  /// </summary>
  public class ObjLoaderSingleton : IObjLoader {

    /// <summary>
    /// Loads multiple Meshes from an OBJ file data string.
    /// The lists meshes and names should not be initialized before calling this method.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="meshes">List of meshes read from the file. This parameter will be null if an exception was thrown</param>
    /// <param name="names">List of names corresponding to the input meshes. This parameter will be null if an exception was thrown</param>
    /// <returns>True if successful</returns>
    public bool LoadMultiple(string data, out List<Mesh> meshes, out List<string> names) {
      meshes = null; names = null;
      // Lowercasing makes keywords match the lowercase case labels, and it also lowercases group
      // names. Splitting on each character of the newline sequence turns "\r\n" into an extra
      // empty line between the two characters, which the parser skips because that line has no
      // parts.
      return LoadMultiple( data.ToLower().Split(System.Environment.NewLine.ToCharArray()), out meshes, out names);
    }

    /// <summary>
    /// Loads multiple Meshes from an OBJ file data enumeration.
    /// The lists meshes and names should not be initialized before calling this method.
    /// </summary>
    /// <param name="lineData"></param>
    /// <param name="meshes">List of meshes read from the file. This parameter will be null if an exception was thrown</param>
    /// <param name="names">List of names corresponding to the input meshes. This parameter will be null if an exception was thrown</param>
    /// <returns>True if successful</returns>
    public bool LoadMultiple(IEnumerable<string> lineData, out List<Mesh> meshes, out List<string> names) {
      // The meshes and names lists grow in step, so names[i] is the group name of meshes[i].
      meshes = new List<Mesh>();
      names = new List<string>();
      Mesh mesh = new Mesh();
      // OBJ numbers the vertices across the whole file, so a group's faces may use vertices listed before or outside it:
      // they are read into fileVertices, and each mesh takes the ones its faces use
      Mesh fileVertices = new Mesh();
      var meshIndices = new Dictionary<int, int>();
      // Maps a zero-based file vertex index to its index in the current mesh. On first use it
      // copies the position, plus the color, normal and texture coordinate stored at the same file
      // position when those lists reach that far. For example, if a group's first face is "f 11 12
      // 13", file vertices 10, 11 and 12 become mesh vertices 0, 1 and 2, and a later reference to
      // file vertex 12 reuses mesh index 2.
      int MeshIndex(int fileIndex) {
        if(!meshIndices.TryGetValue(fileIndex, out int index)) {
          index = meshIndices[fileIndex] = mesh.Vertices.Add(fileVertices.Vertices.Point3dAt(fileIndex));
          if(fileIndex < fileVertices.VertexColors.Count) mesh.VertexColors.Add(fileVertices.VertexColors[fileIndex]);
          if(fileIndex < fileVertices.Normals.Count) mesh.Normals.Add(fileVertices.Normals[fileIndex]);
          if(fileIndex < fileVertices.TextureCoordinates.Count) mesh.TextureCoordinates.Add(fileVertices.TextureCoordinates[fileIndex]);
        }
        return index;
      }
      // Name of the group being filled; it stays empty for faces read before any "g" line, or
      // after a "g" line with no name token.
      string name = "";
      foreach(string line in lineData) {
        // Splitting on spaces only, with empty entries removed, tolerates repeated spaces, but
        // tab-separated tokens stay joined as one part.
        var parts = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        bool useColors = true; // RHINO decides to destroy colors if it happens once
                               // so lets save some time and stop using colors
        if(parts.Length == 0) {
          continue;
        }

        switch(parts[0]) {
          case "usemtl":
            break;
          case "mtllib":
            break;
          case "g":
            // A group is emitted only if its faces pulled in at least one vertex, because vertices
            // enter a mesh only through MeshIndex. A group with no faces is dropped, and its name
            // is replaced by the next one.
            if(mesh.Vertices.Count > 0) {
              meshes.Add(mesh);
              names.Add(name);
              mesh = new Mesh();
              // The index map holds the previous mesh's vertex numbers, so it must be emptied
              // whenever a new mesh starts, or new faces would point at vertices that mesh does
              // not hold.
              meshIndices.Clear();
              name = "";
            }
            // Only the first name token is kept, so "g left arm" yields the name "left".
            if(parts.Length > 1) {
              name = parts[1];
            }
            break;
          case "v":
            // A vertex needs the keyword plus x, y and z. They are parsed with the invariant
            // culture, so the decimal point is '.' regardless of the machine's settings.
            if(parts.Length < 4) {
              throw new ArgumentException("Input array for vertices must be of minimum length 4", "data");
            }
            if(!Double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out double x)) {
              throw new ArgumentException("Could not parse X parameter as double");
            }
            if(!Double.TryParse(parts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out double y)) {
              throw new ArgumentException("Could not parse Y parameter as double");
            }
            if(!Double.TryParse(parts[3], NumberStyles.Any, CultureInfo.InvariantCulture, out double z)) {
              throw new ArgumentException("Could not parse Z parameter as double");
            }
            fileVertices.Vertices.Add(new Point3d(x, y, z));
            // Colors are read only from lines with at least six values after the keyword. A vertex
            // line without an integer color clears every color gathered so far, so the color list
            // can end up shorter than the vertex list, which MeshIndex checks before copying.
            if(parts.Length >= 7 && useColors) { //COLOR
              if(ParseColor(parts, out Color color)) {
                fileVertices.VertexColors.Add(color);
              } else {
                fileVertices.VertexColors.Clear();
                useColors = false;
              }
            } else {
              fileVertices.VertexColors.Clear();
              useColors = false;
            }
            break;

          // Normals are stored in the order their lines appear, and MeshIndex later matches them
          // to vertices by that position, not by a face's third slash index.
          case "vn":
            if(parts.Length < 4) {
              throw new ArgumentException("Input array for vertex normals must be of minimum length 4", "data");
            }
            if(!Double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out x)) {
              throw new ArgumentException("Could not parse X parameter as double");
            }
            if(!Double.TryParse(parts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out y)) {
              throw new ArgumentException("Could not parse Y parameter as double");
            }
            if(!Double.TryParse(parts[3], NumberStyles.Any, CultureInfo.InvariantCulture, out z)) {
              throw new ArgumentException("Could not parse Z parameter as double");
            }
            fileVertices.Normals.Add(new Vector3d(x, y, z));
            break;

          // Each corner token has the form "v", "v/vt", "v//vn" or "v/vt/vn". Only the leading
          // vertex number must parse; for "v//vn", partData[1] is empty, its TryParse fails, and
          // vt[i] stays zero.
          case "f":
            if(parts.Length < 4) {
              throw new ArgumentException("Input array for faces must be of minimum length 4", "data");
            }
            // Counts the corner tokens; the length check above guarantees at least three.
            int vertexCount = parts.Count() - 1;
            int[] v = new int[vertexCount];
            int[] vt = new int[vertexCount];
            int[] vn = new int[vertexCount];
            for(int i = 0; i < vertexCount; i++) {
              var partData = parts[i + 1].Split('/');
              if(!Int32.TryParse(partData[0], NumberStyles.Any, CultureInfo.InvariantCulture, out int value)) {
                throw new ArgumentException("Could not parse parameter as int");
              }
              // OBJ numbers vertices from 1, so subtracting 1 gives the fileVertices index; "f 1 2
              // 3" reads file vertices 0, 1 and 2.
              v[i] = MeshIndex(value - 1);
              if(partData.Count() > 1) {
                if(Int32.TryParse(partData[1], NumberStyles.Any, CultureInfo.InvariantCulture, out value)) {
                  vt[i] = value - 1;
                }
                if(partData.Count() > 2) {
                  if(Int32.TryParse(partData[2], NumberStyles.Any, CultureInfo.InvariantCulture, out value)) {
                    vn[i] = value - 1;
                  }
                }
              }
            }
            // Only triangles and quads are added. A face with five or more corners still registers
            // its vertices in the mesh through MeshIndex, but it produces no face.
            if(vertexCount == 3) {
              mesh.Faces.AddFace(v[0], v[1], v[2]);
            } else if(vertexCount == 4) {
              mesh.Faces.AddFace(v[0], v[1], v[2], v[3]);
            }
            break;
          case "vt":
            if(parts.Length < 3) {
              throw new ArgumentException("Input array for vertex texture coordinates must be of minimum length 3", "data");
            }

            if(!Double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out double u)) {
              throw new ArgumentException("Could not parse U parameter as double");
            }
            if(!Double.TryParse(parts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out double vCoord)) {
              throw new ArgumentException("Could not parse V parameter as double");
            }

            // Only u and v are kept; a third w value on the line is ignored.
            fileVertices.TextureCoordinates.Add(u, vCoord);

            break;
        }
      }
      // Emits the final group, which no later "g" line closes.
      if(mesh.Vertices.Count > 0) {
        meshes.Add(mesh);
        names.Add(name);
      }
      // Every failure path throws, so whenever the method returns, it returns true.
      return true;
    }

    /// <summary>
    /// Loads a Mesh from an OBJ file data string
    /// </summary>
    /// <param name="data"></param>
    /// <returns>The mesh read from the file.</returns>
    public Mesh Load(string data) {
      // Applies the same lowercasing and newline splitting as the string overload of LoadMultiple,
      // then builds a single mesh from all lines.
      return Load(data.ToLower().Split(System.Environment.NewLine.ToCharArray()));
    }

    /// <summary>
    /// Reads parts[4] to parts[6] as integer red, green and blue. A non-integer value such as "0.5"
    /// returns false and leaves the color black, while an integer outside 0 to 255 throws. For "v 1
    /// 2 3 255 128 0" the result is RGB(255, 128, 0), and any values after parts[6] are ignored.
    /// </summary>
    private bool ParseColor(string[] parts, out Color color) {
      color = Color.Black;
      if(parts.Length < 7)
        return false;

      int[] colors = new int[3] { 0, 0, 0 };
      bool success = true;
      for(int i = 4; i < 7; i++) {
        success = int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out int val);
        if(!success) {
          return false;
        }
        if(val < 0 || val > 255) {
          throw new ArgumentException("Color coordinate must be between 0 and 255");
        }
        colors[i - 4] = val;
      }

      color = Color.FromArgb(colors[0], colors[1], colors[2]);
      return success;
    }


    /// <summary>
    /// Loads a Mesh from an OBJ file data enumeration
    /// </summary>
    /// <param name="lineData"></param>
    /// <returns>The mesh read from the file.</returns>
    public Mesh Load(IEnumerable<string> lineData) {
      // Builds one mesh from every line. "g" lines have no case here and are skipped, and vertices
      // go straight into the mesh, so face indices are file indices with no remapping.
      Mesh m = new Mesh();

      foreach(string line in lineData) {
        var parts = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        bool useColors = true; // RHINO decides to destroy colors if it happens once
                               // so lets save some time and stop using colors
        if(parts.Length == 0) {
          continue;
        }

        switch(parts[0]) {
          case "usemtl":
            break;
          case "mtllib":
            break;
          case "v":
            if(parts.Length < 4) {
              throw new ArgumentException("Input array for vertices must be of minimum length 4", "data");
            }
            if(!Double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out double x)) {
              throw new ArgumentException("Could not parse X parameter as double");
            }
            if(!Double.TryParse(parts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out double y)) {
              throw new ArgumentException("Could not parse Y parameter as double");
            }
            if(!Double.TryParse(parts[3], NumberStyles.Any, CultureInfo.InvariantCulture, out double z)) {
              throw new ArgumentException("Could not parse Z parameter as double");
            }
            // Colors follow the same rule as in LoadMultiple: a vertex without a parseable color
            // clears the mesh's color list.
            m.Vertices.Add(new Point3d(x, y, z));
            if(parts.Length >= 7 && useColors) { //COLOR
              if(ParseColor(parts, out Color color)) {
                m.VertexColors.Add(color);
              } else {
                m.VertexColors.Clear();
                useColors = false;
              }
            } else {
              m.VertexColors.Clear();
              useColors = false;
            }
            break;

          case "vn":
            if(parts.Length < 4) {
              throw new ArgumentException("Input array for vertex normals must be of minimum length 4", "data");
            }
            if(!Double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out x)) {
              throw new ArgumentException("Could not parse X parameter as double");
            }
            if(!Double.TryParse(parts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out y)) {
              throw new ArgumentException("Could not parse Y parameter as double");
            }
            if(!Double.TryParse(parts[3], NumberStyles.Any, CultureInfo.InvariantCulture, out z)) {
              throw new ArgumentException("Could not parse Z parameter as double");
            }
            m.Normals.Add(new Vector3d(x, y, z));
            break;

          case "f":
            if(parts.Length < 4) {
              throw new ArgumentException("Input array for faces must be of minimum length 4", "data");
            }
            int vertexCount = parts.Count() - 1;
            int[] v = new int[vertexCount];
            int[] vt = new int[vertexCount];
            int[] vn = new int[vertexCount];
            for(int i = 0; i < vertexCount; i++) {
              var partData = parts[i + 1].Split('/');
              if(!Int32.TryParse(partData[0], NumberStyles.Any, CultureInfo.InvariantCulture, out int value)) {
                throw new ArgumentException("Could not parse parameter as int");
              }
              // Without remapping, the zero-based file index is used directly as the mesh vertex
              // index. The "/vt" and "/vn" parts do not affect which normal or texture coordinate
              // a vertex gets, since those lists line up with vertices by position.
              v[i] = value - 1;
              if(partData.Count() > 1) {
                if(Int32.TryParse(partData[1], NumberStyles.Any, CultureInfo.InvariantCulture, out value)) {
                  vt[i] = value - 1;
                }
                if(partData.Count() > 2) {
                  if(Int32.TryParse(partData[2], NumberStyles.Any, CultureInfo.InvariantCulture, out value)) {
                    vn[i] = value - 1;
                  }
                }
              }
            }
            // As in LoadMultiple, faces with more than four corners are skipped, and here they add
            // nothing at all to the mesh.
            if(vertexCount == 3) {
              m.Faces.AddFace(v[0], v[1], v[2]);
            } else if(vertexCount == 4) {
              m.Faces.AddFace(v[0], v[1], v[2], v[3]);
            }
            break;
          case "vt":
            if(parts.Length < 3) {
              throw new ArgumentException("Input array for vertex texture coordinates must be of minimum length 3", "data");
            }

            if(!Double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out double u)) {
              throw new ArgumentException("Could not parse U parameter as double");
            }
            if(!Double.TryParse(parts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out double vCoord)) {
              throw new ArgumentException("Could not parse V parameter as double");
            }

            m.TextureCoordinates.Add(u, vCoord);

            break;
        }
      }

      // The mesh is returned as parsed, with no normal computation or validity check in this
      // method.
      return m;
    }
  }
}
