/*
 * Models reward categories and a result list. GenericCategory maps the JSON id and name keys onto
 * Code and Description, exposes Id as an alias of Code, and builds Translations from Description.
 * GenericCategoryList copies a possibly null source list into itself and records in IsSuccess
 * whether a list was given.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace VelreTo.Source.Models.Rewards
{
    public class GenericCategory
    {
        [JsonProperty("id")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Description { get; set; }

        public string Locale { get; set; }

        public bool IsFirst { get; set; }

        /// <summary>
        /// Reads and writes Code directly; JsonIgnore keeps this alias out of serialization, so
        /// only Code carries the id key.
        /// </summary>
        [JsonIgnore]
        public string Id { get { return Code; } set { Code = value; } }

        public string Name { get; set; }

        public List<CategoryAttributes> Attributes { get; set; }

        [JsonIgnore]
        public CategoryTranslations Translations
        {
            // Builds a new object on every read. English and Spanish both get the same
            // Description, so "Spa" yields "Spa" for each; Name and Attributes are not used here.
            get { return new CategoryTranslations { English = new CategoryAttributes { Name = Description }, Spanish = new CategoryAttributes { Name = Description } }; }
        }
    }

    /// <summary>
    /// The categories the service read; callers take it as the list or as a response (IsSuccess: the read succeeded).
    /// </summary>
    public class GenericCategoryList : List<GenericCategory>
    {
        /// <summary>
        /// A null argument gives an empty list with IsSuccess false, while an empty but non-null
        /// list gives IsSuccess true.
        /// </summary>
        public GenericCategoryList(List<GenericCategory> categories) : base(categories ?? new List<GenericCategory>())
        {
            IsSuccess = categories != null;
        }

        public bool IsSuccess { get; set; }

        /// <summary>
        /// Returns this instance itself, so changes made through Data change the list.
        /// </summary>
        public List<GenericCategory> Data { get { return this; } }
    }

    public class CategoryAttributes
    {
        public string Name { get; set; }
    }

    public class CategoryTranslations
    {
        public CategoryAttributes English { get; set; }
        public CategoryAttributes Spanish { get; set; }
    }
}
