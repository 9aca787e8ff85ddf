/*
 * Maps a value for a string-list parameter to the choice index the backend expects. A string that
 * exactly matches a choice is replaced by its index. Any other string must already be an index, or
 * a comma-separated list of indexes for checklist visualisation; each is checked against the
 * choice count and the string is sent as given. Non-string values are converted to an integer
 * index and range-checked.
 */
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    public class StringListParameterDataBuilderSingleton : IParameterDataBuilder
    {
        public int Priority { get => 10; }

        public IParameterData Create(GeometryBackendParameterDto parameter, object data)
        {
            if (!IsSupported(parameter, data))
                throw new ArgumentException("Builder does not support the given data.");

            string info = $"Parameter {parameter.Name} (Id: {parameter.Id}, Type: {parameter.Type})";

            if (data is string stringVal)
            {
                // Choice text is tried first, so with choices a, b, c the input "b" becomes "1".
                int i = parameter.Choices!.IndexOf(stringVal);
                if (i >= 0)
                {
                    return new ParameterData(parameter.Id!, i.ToString());
                }
                else
                {
                    // For a checklist, "0,2" splits into 0 and 2, and empty pieces such as in
                    // "0,,2" are dropped. The original string is sent unchanged once every piece
                    // validates.
                    string[] values = (parameter.Visualization == ParameterVisualisationEnum.Checklist) ?
                        stringVal.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) :
                        new string[] { stringVal };

                    foreach (var val in values)
                    {
                        try
                        {
                            i = Convert.ToInt32(val);
                        }
                        catch
                        {
                            throw new ArgumentException(info + ": Expected option index but got '" + val + "'.");
                        }

                        if (i < 0 || i >= parameter.Choices!.Count)
                            throw new ArgumentException($"{info}: Invalid option index {i}.");
                    }

                    return new ParameterData(parameter.Id!, stringVal);
                }
            }
            else
            {
                int i;
                try
                {
                    // Convert.ToInt32 accepts any IConvertible, so 2L and 2.0 both yield index 2.
                    i = Convert.ToInt32(data);
                }
                catch (Exception e)
                {
                    throw new ArgumentException(info + ": Could not convert value to integer.", e);
                }

                if (i < 0 || i >= parameter.Choices!.Count)
                    throw new ArgumentException($"{info}: Invalid option index {i}.");

                return new ParameterData(parameter.Id!, i.ToString());
            }
        }

        public bool IsSupported(GeometryBackendParameterDto parameter, object data) => parameter.Type == ParameterTypeEnum.StringList;
    }
}
