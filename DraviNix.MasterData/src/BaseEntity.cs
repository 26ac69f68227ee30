/*
 * Gives entities a soft-delete state and a JSON text column mirrored as a dynamic object. Setting
 * JSONData parses the text into JSONDataAsDynamic and then runs the DeSerializeAdditionalJSON
 * hook. SerializeJSONData works the other way: it runs SerializeAdditionalJSON first and then
 * writes the dynamic object back to text. Callers must call it before the text is read or saved,
 * or edits to the dynamic object never reach JSONData.
 */
using Newtonsoft.Json;
using DraviNix.GenericData;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;

namespace DraviNix.MasterData
{
    public abstract class BaseEntity
    {
        private string _JSONData;

        public BaseEntity()
        {
            // Starts from an empty JSON object, so JSONDataAsDynamic is never null. The hook
            // override runs before the derived constructor body.
            this.JSONDataAsDynamic = JSONStringToDynamic(null);
            DeSerializeAdditionalJSON();
        }

        public int DeleteCOID { get; set; }

        /// <summary>
        /// True when DeleteCOID=2002
        /// </summary>
        [NotMapped]
        public bool IsDeleted { get => DeleteCOID==(int)DeleteStates.Deleted; set => DeleteCOID = value == true ? (int)DeleteStates.Deleted : (int)DeleteStates.Active; }

        public string JSONData
        {
            get => _JSONData;
            set
            {
                _JSONData = value;
                this.JSONDataAsDynamic = JSONStringToDynamic(_JSONData);
                DeSerializeAdditionalJSON();
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public dynamic JSONDataAsDynamic { get; set; }

        

        public void SerializeJSONData()
        {
            SerializeAdditionalJSON();
            // Writes the backing field directly, so the text is not parsed again and the
            // deserialize hook does not run.
            _JSONData = (string)JSONDynamicToString(JSONDataAsDynamic);
        }
        internal string JSONDynamicToString(dynamic JSONDataDynamic)
        {
            return (string)JsonConvert.SerializeObject(JSONDataDynamic);
        }

        internal virtual void DeSerializeAdditionalJSON()
        {

        }
        internal dynamic JSONStringToDynamic(string JSONText)
        {
            // Null or empty text becomes "{}", which gives an empty object instead of null.
            return JsonConvert.DeserializeObject(string.IsNullOrEmpty(JSONText) ? "{}" : JSONText);
        }


        internal virtual void SerializeAdditionalJSON()
        {

        }

        public T Clone<T>() where T : new()
        {
            // Reads the properties of T, not of the runtime type, and skips NotMapped ones, so
            // DeleteCOID is copied but IsDeleted is not.
            var props = typeof(T).GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetCustomAttributes(typeof(NotMappedAttribute), true).Length == 0 );
            T clone = new T();

            foreach (var prop in props)
            {
                 // Makes a shallow copy: reference values such as lists and the dynamic object are
                 // shared with the original.
                 prop.SetValue(clone, prop.GetValue(this, null), null);
            }
          return clone;
        }
    }
}
