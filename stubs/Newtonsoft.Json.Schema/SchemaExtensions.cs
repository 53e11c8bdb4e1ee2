// Stand-in for the JSON schema validation BrasaZa.Toi calls; it hands on to NJsonSchema.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json.Schema
{
    public static class SchemaExtensions
    {
        /// <summary>
        /// True when the token matches the schema; otherwise the error messages say where and why not.
        /// </summary>
        public static bool IsValid(this JToken source, JSchema schema, out IList<string> errorMessages)
        {
            errorMessages = schema.Schema.Validate(source).Select(e => e.ToString()).ToList();
            return errorMessages.Count == 0;
        }
    }
}
