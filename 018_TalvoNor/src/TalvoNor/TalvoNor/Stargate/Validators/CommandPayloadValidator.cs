/*
 * Checks command payloads and their replies against JSON schemas, one validator class per command.
 * Most subclasses hold two schema strings, one for the command body and one for the reply, and
 * expose static IsCommandDto and IsReplyDto methods. Both methods pass the data and the matching
 * schema to BaseCommandPayloadValidator.Validate. Validate serializes the object to a JObject with
 * camel-cased property names, parses the schema, and returns only whether the object conforms. The
 * schemas use the draft-3 style, with required set on each property, and every top-level schema
 * accepts extra properties.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Newtonsoft.Json.Schema;
using System.Collections.Generic;

namespace ElviDex.SDK.Stargate.Validators
{
    /// <summary>
    /// The command must carry model.id and export.id as strings, export.index as an integer, and a
    /// parameters object whose values are all strings. The reply needs info.result from four
    /// allowed values and may carry a string info.message.
    /// </summary>
    public class ExportFileCommandPayloadValidator : BaseCommandPayloadValidator
    {
        /// <summary>
        /// Example: {model:{id:'m'}, export:{id:'e', index:0}, parameters:{scale:'2'}} passes. With
        /// parameters:{scale:2} it fails, because the '.*' pattern requires every parameter value
        /// to be a string. An index of 1.5 also fails the integer type.
        /// </summary>
        static string schemaCommandDto = @"{
            type: 'object',
            properties: {
                model: { 
                    type: 'object', 
                    required: true,
                    properties: {
                        id: { type: 'string', required: true },
                    },
                    additionalProperties: true,
                },
                export: {
                    type: 'object', 
                    required: true,
                    properties: {
                        id: { type: 'string', required: true },
                        index: { type: 'integer', required: true },
                    },
                    additionalProperties: true,
                },
                parameters: {
                    type: 'object', 
                    required: true,
                    patternProperties: {
                        '.*': { type: 'string' },
                    },
                }
            },
            additionalProperties: true,
        }";

        /// <summary>
        /// info.result must be exactly one of the listed strings, so 'cancel' passes but 'canceled'
        /// fails. Extra keys inside info are accepted.
        /// </summary>
        static string schemaReplyDto = @"{
            type: 'object',
            properties: {
                info: {
                    type: 'object', 
                    required: true,
                    properties: {
                        result: { enum: ['success', 'cancel', 'nothing', 'failure'], required: true },
                        message: { type: 'string', required: false },
                    },
                    additionalProperties: true,
                }
            },
            additionalProperties: true,
        }";

        public static bool IsCommandDto(object data) { return Validate(data, schemaCommandDto); }
        public static bool IsReplyDto(object data) { return Validate(data, schemaReplyDto); }
    }
    /// <summary>
    /// Base of every validator in this file. The static serializer applies camel-case naming, so a
    /// C# property such as FirstActivity is checked under the schema key firstActivity.
    /// </summary>
    public class BaseCommandPayloadValidator
    {
        static JsonSerializer serializer = new JsonSerializer
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };


        /// <summary>
        /// The schema text is parsed again on every call rather than once per schema.
        /// JObject.FromObject needs data that serializes to a JSON object; an array or primitive
        /// throws instead of returning false. The collected error messages are discarded, and only
        /// the boolean is returned.
        /// </summary>
        public static bool Validate(object data, string schema)
        {
            JsonSchema sch = JsonSchema.Parse(schema);

            var obj = JObject.FromObject(data, serializer);
            IList<string> errorMessages;
            return obj.IsValid(sch, out errorMessages);
        }
    }
    /// <summary>
    /// The command needs model.id, output.id and string-valued parameters. output.chunk is
    /// optional, and when present its id and name must be strings if given. The reply requires a
    /// numeric info.count alongside the result/message pair.
    /// </summary>
    public class BakeDataCommandPayloadValidator : BaseCommandPayloadValidator
    {
        static string schemaCommandDto = @"{
            type: 'object',
            properties: {
                model: { 
                    type: 'object', 
                    required: true,
                    properties: {
                        id: { type: 'string', required: true },
                    },
                    additionalProperties: true,
                },
                output: {
                    type: 'object', 
                    required: true,
                    properties: {
                        id: { type: 'string', required: true },
                        chunk: { 
                            type: 'object', 
                            required: false,
                            properties: {
                                id: { type: 'string', required: false },
                                name: { type: 'string', required: false },
                            },
                            additionalProperties: true,
                        }
                    },
                    additionalProperties: true,
                },
                parameters: {
                    type: 'object', 
                    required: true,
                    patternProperties: {
                        '.*': { type: 'string' },
                    },
                }
            },
            additionalProperties: true,
        }";

        /// <summary>
        /// count uses type number, so both 3 and 3.5 pass, while the string '3' fails. A missing
        /// count fails even when result is present.
        /// </summary>
        static string schemaReplyDto = @"{
            type: 'object',
            properties: {
                info: {
                    type: 'object', 
                    required: true,
                    properties: {
                        count: { type: 'number', required: true },
                        result: { enum: ['success', 'cancel', 'nothing', 'failure'], required: true },
                        message: { type: 'string', required: false },
                    },
                    additionalProperties: true,
                }
            },
            additionalProperties: true,
        }";

        public static bool IsCommandDto(object data) { return Validate(data, schemaCommandDto); }
        public static bool IsReplyDto(object data) { return Validate(data, schemaReplyDto); }
    }
    /// <summary>
    /// Only model.id is checked in the command; other top-level keys pass freely.
    /// </summary>
    public class PrepareModelCommandPayloadValidator : BaseCommandPayloadValidator
    {
        static string schemaCommandDto = @"{
           type: 'object',
            properties: {
                model: { 
                    type: 'object', 
                    required: true,
                    properties: {
                        id: { type: 'string', required: true },
                    },
                    additionalProperties: true,
                }
            },
            additionalProperties: true,
        }";

        /// <summary>
        /// result is limited to 'success' or 'failure' here. A 'cancel' or 'nothing' that the
        /// Export and BakeData replies accept fails this schema.
        /// </summary>
        static string schemaReplyDto = @"{
            type: 'object',
            properties: {
                info: {
                    type: 'object', 
                    required: true,
                    properties: {
                        message: { type: 'string', required: false },
                        result: { enum: ['success', 'failure'], required: true },
                    },
                    additionalProperties: true,
                }
            },
            additionalProperties: true,
        }";
        public static bool IsCommandDto(object data) { return Validate(data, schemaCommandDto); }
        public static bool IsReplyDto(object data) { return Validate(data, schemaReplyDto); }
    }
    /// <summary>
    /// The command schema declares no properties and allows extras, so any JSON object passes. The
    /// reply requires firstActivity and latestActivity as numbers, with no rule relating one to the
    /// other.
    /// </summary>
    public class StatusCommandPayloadValidator : BaseCommandPayloadValidator
    {
        static string schemaCommandDto = @"{
            type: 'object',
            properties: {
            },
            additionalProperties: true,
        }";

        static string schemaReplyDto = @"{
            type: 'object',
            properties: {
                firstActivity: { type: 'number', required: true },
                latestActivity: { type: 'number', required: true },
            },
            additionalProperties: true,
        }";
        public static bool IsCommandDto(object data) { return Validate(data, schemaCommandDto); }
        public static bool IsReplyDto(object data) { return Validate(data, schemaReplyDto); }
    }
    /// <summary>
    /// Any JSON object passes as the command. The reply must contain parameterTypes and typeHints
    /// as arrays of strings; an empty array satisfies them, since no minimum length is set.
    /// contentTypes and fileExtensions may be absent, but when present they must also be string
    /// arrays.
    /// </summary>
    public class GetSupportedDataCommandPayloadValidator : BaseCommandPayloadValidator
    {
        static string schemaCommandDto = @"{
            type: 'object',
            properties: {
            },
            additionalProperties: true,
        }";

        static string schemaReplyDto = @"{
            type: 'object',
            properties: {
                parameterTypes: { 
                    type: 'array', 
                    required: true,
                    items: {
                        type: 'string'
                    }
                },
                typeHints: { 
                    type: 'array', 
                    required: true,
                    items: {
                        type: 'string'
                    }
                },
                contentTypes: { 
                    type: 'array', 
                    required: false,
                    items: {
                        type: 'string'
                    }
                },
                fileExtensions: { 
                    type: 'array', 
                    required: false,
                    items: {
                        type: 'string'
                    }
                },
            },
            additionalProperties: true,
        }";

        public static bool IsCommandDto(object data) { return Validate(data, schemaCommandDto); }
        public static bool IsReplyDto(object data) { return Validate(data, schemaReplyDto); }
    }
    /// <summary>
    /// The command requires string ids under both model and parameter.
    /// </summary>
    public class GetDataCommandPayloadValidator : BaseCommandPayloadValidator
    {
        static string schemaCommandDto = @"{
            type: 'object',
            properties: {
                model: { 
                    type: 'object', 
                    required: true,
                    properties: {
                        id: { type: 'string', required: true },
                    },
                    additionalProperties: true,
                },
                parameter: {
                    type: 'object', 
                    required: true,
                    properties: {
                        id: { type: 'string', required: true },
                    },
                    additionalProperties: true,
                }
            },
            additionalProperties: true,
        }";

        /// <summary>
        /// asset is optional, but once present it must carry a string id. The info block matches
        /// the BakeData reply. Example: {info:{count:0, result:'nothing'}} passes with no asset,
        /// while adding asset:{} makes it fail for the missing asset.id.
        /// </summary>
        static string schemaReplyDto = @"{
            type: 'object',
            properties: {
                asset: { 
                    type: 'object', 
                    required: false,
                    properties: {
                        id: { type: 'string', required: true },
                        chunk: { 
                            type: 'object', 
                            required: false,
                            properties: {
                                id: { type: 'string', required: false },
                                name: { type: 'string', required: false },
                            },
                            additionalProperties: true,
                        }
                    },
                    additionalProperties: true,
                },
                info: {
                    type: 'object', 
                    required: true,
                    properties: {
                        count: { type: 'number', required: true },
                        result: { enum: ['success', 'cancel', 'nothing', 'failure'], required: true },
                        message: { type: 'string', required: false },
                    },
                    additionalProperties: true,
                }
            },
            additionalProperties: true,
        }";
        public static bool IsCommandDto(object data) { return Validate(data, schemaCommandDto); }
        public static bool IsReplyDto(object data) { return Validate(data, schemaReplyDto); }
    }
    /// <summary>
    /// Holds schemas for example command shapes rather than a single command/reply pair. Each of
    /// the four methods validates against its own schema.
    /// </summary>
    public class DummyCommandPayloadValidator : BaseCommandPayloadValidator
    {
        static JsonSerializer serializer = new JsonSerializer
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Passes only when text is present and is a string; other keys are allowed.
        /// </summary>
        static string schemaNoReplyExampleCommandDto = @"{
            type: 'object',
            properties: {
                text: { type: 'string', required: true },
            },
            additionalProperties: true,
        }";

        /// <summary>
        /// Written with quoted keys, but like schemaBatchReplyExampleCommandDto it declares an
        /// empty open object, so any JSON object passes.
        /// </summary>
        static string schemaAckReplyExampleCommandDto = @"{
            'type': 'object',
            'properties': {},
            'additionalProperties': true,        
        }";

        static string schemaBatchReplyExampleCommandDto = @"{
            type: 'object',
            properties: {},
            additionalProperties: true,
        }";

        /// <summary>
        /// Requires a string mesh and a boolean visible, so visible:'true' given as a string fails.
        /// </summary>
        static string schemaBatchReplyExampleReplyDto = @"{
            type: 'object',
            properties: {
                mesh: { type: 'string', required: true },
                visible: { type: 'boolean', required: true },
            },
            additionalProperties: true,
        }";

        public static bool IsNoReplyExampleCommandDto(object data) { return Validate(data, schemaNoReplyExampleCommandDto); }
        public static bool IsAckReplyExampleCommandDto(object data) { return Validate(data, schemaAckReplyExampleCommandDto); }
        public static bool IsBatchReplyExampleCommandDto(object data) { return Validate(data, schemaBatchReplyExampleCommandDto); }
        public static bool IsBatchReplyExampleReplyDto(object data) { return Validate(data, schemaBatchReplyExampleReplyDto); }
    }
}
