// Stand-in for the JSON schema type BrasaZa.Toi loads; it hands on to NJsonSchema.
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json.Schema
{
    public class JSchema
    {
        private JSchema(NJsonSchema.JsonSchema schema)
        {
            Schema = schema;
        }

        internal NJsonSchema.JsonSchema Schema { get; }

        /// <summary>
        /// Reads a schema document from the reader.
        /// </summary>
        public static JSchema Load(JsonReader reader)
        {
            string json = JToken.ReadFrom(reader).ToString();
            // Run away from the caller's synchronization context, so waiting here cannot deadlock it.
            return new JSchema(Task.Run(() => NJsonSchema.JsonSchema.FromJsonAsync(json)).GetAwaiter().GetResult());
        }
    }
}
