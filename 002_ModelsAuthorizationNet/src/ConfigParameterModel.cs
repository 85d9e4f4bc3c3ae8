/*
 * Data holder for one configuration entry: a key, its text value, and English and Arabic names.
 */
namespace Models.Authorization_Net
{
    public class ConfigParameterModel
    {
        public string ConfigKey { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string ConfigValue { get; set; }
    }
}
