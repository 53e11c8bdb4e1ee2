/*
 * Holds the known tag lists in an observable collection that callers see only through a read-only
 * wrapper. Import reads a file as JSON when it starts with a curly bracket and otherwise converts
 * the older text format. It then requires a Version, finds the schema for that version, validates
 * the data, refuses a repeated name, adds the list and publishes AddTagsOfInterestEvent. Removal
 * and loading go through the storage manager and publish the matching events, and the application
 * shutdown event triggers a save of every list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BrasaZa.Infrastructure.Events;
using BrasaZa.Toi.Events;
using BrasaZa.Toi.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using Prism.Events;

namespace BrasaZa.Toi
{
    public class TagsOfInterestManager : ITagsOfInterestManager
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IToiStorageManager _toiStorageManager;
        private readonly IToiSettings _toiSettings;
        private const string ToiVersionKey = "Version";

        public TagsOfInterestManager(IEventAggregator eventAggregator, IToiStorageManager toiStorageManager, IToiSettings toiSettings)
        {
            _eventAggregator = eventAggregator;
            _toiStorageManager = toiStorageManager;
            _toiSettings = toiSettings;

            _innerTagsOfInterests = new ObservableCollection<InternalTagsOfInterest>();
            TagsOfInterestCollection = new ReadOnlyObservableCollection<InternalTagsOfInterest>(_innerTagsOfInterests);

            eventAggregator.GetEvent<ApplicationShutdownEvent>().Subscribe(ApplicationShutdown);
        }

        /// <summary>
        /// Being async void, this returns to the event publisher at its first await, so the
        /// shutdown path does not wait for the save.
        /// </summary>
        private async void ApplicationShutdown()
        {
            await SaveKnownTois();
        }

        public async Task<InternalTagsOfInterest> AddToiFile(string path)
        {
            string version;
            JObject obj;
            try
            {
                using (StreamReader r = new StreamReader(path))
                {
                    // Peek looks at the first character without consuming it, so the JSON reader
                    // still sees the bracket. An empty file gives -1 and takes the text path,
                    // ending up as a list with no tags.
                    if (r.Peek() == LEFT_CURLY_BRACKET)
                    {
                        using (JsonReader reader = new JsonTextReader(r))
                        {
                            obj = await JObject.LoadAsync(reader);
                        }
                    }
                    else
                    {
                        string oldFormatString = await r.ReadToEndAsync();

                        //Convert the TOI to JsonObject 
                        obj = TagOfInterestUtilities.ConvertOldFormatToJsonObject(Path.GetFileNameWithoutExtension(path), oldFormatString);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while opening, reading or parsing, such as a missing file or
                // malformed JSON, is wrapped with the original kept as the inner exception.
                throw new TagsOfInterestLoadException(Properties.Resources.TagsOfInterestManager_FailedToLoadToiFile, e);
            }
            if (obj.TryGetValue(ToiVersionKey, out JToken v))
            {
                // A missing key and a blank value are refused with the same message.
                version = v.Value<string>();
                if (string.IsNullOrWhiteSpace(version))
                {
                    throw new TagsOfInterestLoadException(Properties.Resources.TagsOfInterestManager_FileVersionMustBeDeclared);
                }
            }
            else
            {
                throw new TagsOfInterestLoadException(Properties.Resources.TagsOfInterestManager_FileVersionMustBeDeclared);
            }

            Assembly executingAssembly = Assembly.Load(new AssemblyName("Impinj.Toi.Schemas"));
            // The version picks the schema: "1.0.0" matches a resource name ending in
            // toi.schema.1.0.0.json, which is also the version every converted text file declares.
            string jsonSchemaAssemblyResourceName = executingAssembly.GetManifestResourceNames().FirstOrDefault(m => m.EndsWith($"toi.schema.{version}.json"));

            if (string.IsNullOrWhiteSpace(jsonSchemaAssemblyResourceName))
            {
                throw new TagsOfInterestLoadException(Properties.Resources.TagsOfInterestManager_UnknownToiFormatVersion);
            }

            using (Stream stream = executingAssembly.GetManifestResourceStream(jsonSchemaAssemblyResourceName))
            {
                using (StreamReader sr = new StreamReader(stream))
                {
                    using (JsonReader reader = new JsonTextReader(sr))
                    {
                        JSchema schema = JSchema.Load(reader);

                        // On failure, the validator's messages are joined one per line after the
                        // format error text.
                        if (obj.IsValid(schema, out IList<string> errorLines))
                        {
                            TagsOfInterest tagsOfInterest = obj.ToObject<TagsOfInterest>();

                            // The stored version comes from settings, not from the file; the
                            // file's version only selected the schema.
                            InternalTagsOfInterest enableableTagsOfInterest = new InternalTagsOfInterest(tagsOfInterest, _toiSettings.ToiStorageDefaultVersion);

                            // A list is stored under its name, so a second list with the same name,
                            // ignoring case, is refused whatever its tags.
                            if (TagsOfInterestCollection.Any(toi => string.Equals(toi.TagsOfInterest.Name, tagsOfInterest.Name, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                throw new TagsOfInterestLoadException(Properties.Resources.TagsOfInterestManager_DuplicateToiName);
                            }

                            _innerTagsOfInterests.Add(enableableTagsOfInterest);
                            // The list is added before the event goes out, so handlers already
                            // find it in TagsOfInterestCollection.
                            _eventAggregator.GetEvent<AddTagsOfInterestEvent>().Publish(enableableTagsOfInterest);

                            return enableableTagsOfInterest;
                        }

                        string erorrText = string.Join(Environment.NewLine, errorLines);
                        throw new TagsOfInterestLoadException(Properties.Resources.TagsOfInterestManager_InvalidToiFormat + Environment.NewLine + erorrText);
                    }
                }
            }
        }

        public void RemoveToiFile(InternalTagsOfInterest tagsOfInterest)
        {
            // Remove matches by equality, meaning the same name ignoring case and the same EPC
            // sequence. The stored file named after the list is then deleted.
            _innerTagsOfInterests.Remove(tagsOfInterest);
            _toiStorageManager.DeleteTagsOfInterest(tagsOfInterest);
            _eventAggregator.GetEvent<DeleteTagsOfInterestEvent>().Publish(tagsOfInterest);
        }

        public async Task LoadKnownTois()
        {
            var tagsOfInterest = await _toiStorageManager.LoadTagsOfInterests();
            // Both the inner and the read-only collections are replaced, so a reference taken
            // before this call still points at the earlier collection.
            _innerTagsOfInterests = new ObservableCollection<InternalTagsOfInterest>(tagsOfInterest);
            TagsOfInterestCollection = new ReadOnlyObservableCollection<InternalTagsOfInterest>(_innerTagsOfInterests);

            foreach (var item in TagsOfInterestCollection)
            {
                _eventAggregator.GetEvent<AddTagsOfInterestEvent>().Publish(item);
            }

        }

        public Task SaveKnownTois()
        {
            // Saves whatever the collection holds now, enabled or not.
            return _toiStorageManager.SaveTagsofInterests(TagsOfInterestCollection);
        }

        private ObservableCollection<InternalTagsOfInterest> _innerTagsOfInterests;

        public ReadOnlyObservableCollection<InternalTagsOfInterest> TagsOfInterestCollection { get; private set; }
        /// <summary>
        /// Kept as an int so it compares directly with Peek's int result.
        /// </summary>
        private readonly int LEFT_CURLY_BRACKET = '{';
    }
}
