/*
 * Converts a Rhino Matrix to a JSON array of row arrays in row-major order and back. FromJson
 * first checks that every row is a number array of the same length and returns null otherwise,
 * then copies the values cell by cell into a new Matrix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    public class MatrixPrimitiveConverter : RhPrimitiveConverter<Matrix>
    {
        public override JToken ToJson(object rhinoObject)
        {
            List<JArray> arr = new List<JArray>();

            Matrix m = rhinoObject as Matrix;

            for (int ri = 0; ri < m.RowCount; ri++)
            {
                List<double> rows = new List<double>();
                for (int ci = 0; ci < m.ColumnCount; ci++)
                {
                    // Rows are written outer and columns inner, so a 2×3 matrix becomes
                    // [[m00,m01,m02],[m10,m11,m12]].
                    rows.Add(m[ri, ci]);
                }
                
                arr.Add(new JArray(rows));
            }
            
            return new JArray(arr);
        }

        private bool Validate(JToken token)
        {
            if (token.Type != JTokenType.Array) return false;
            var array = (JArray) token;

            // -1 marks that no row has been seen yet; the first row's length becomes the width
            // every later row must match, so [[1,2],[3]] is rejected.
            int colCount = -1;
            for (int i = 0, l = array.Count; i < l; i++)
            {
                if (!ValidateArrayNumber(array[i])) return false;
                var jsonArray = (JArray) array[i];
                if (colCount < 0)
                    colCount = jsonArray.Count;
                else if (colCount!= jsonArray.Count)
                    return false;
            }

            return true;
        }
        
        public override object FromJson(JToken data_token)
        {
            if (!Validate(data_token)) return null;

            // Validation has already ensured a rectangular list here, so indexing v1[r][c] below
            // stays in range.
            var v1 = data_token.ToObject<List<List<double>>>();
            
            int rowCount = v1.Count;
            // This is null only when there are no rows, as for an empty array [], which passes
            // validation.
            int? colCount = v1.FirstOrDefault()?.Count;

            if(!colCount.HasValue)
                return new Matrix(rowCount, 0);
            
            Matrix m = new Matrix(rowCount, colCount.Value);

            for (int r = 0; r < rowCount; r++)
            {
                for (int c = 0; c < colCount; c++)
                {
                    m[r, c] = v1[r][c];
                }
            }
            
            return m;
        }

        public override IEnumerable<string> SupportedTypeHintNames => new List<string>
        {
            "geometry.matrix"
        };
    }
}
