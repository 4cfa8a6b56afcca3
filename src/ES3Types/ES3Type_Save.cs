/*
 * Easy Save 3 type that writes a Save as its chapter string and variables dictionary and reads
 * them back by name. Unknown names are skipped, and absent ones leave the field as the new object
 * has it. The array type reuses the element type's static Instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ES3Types;


namespace ES3Types
{
    [ES3PropertiesAttribute(new string[]{"chapter", "variables"})]
    public class ES3Type_Save : ES3ObjectType
    {
        // Assigned in the constructor, so it is null until the first construction.
        public static ES3Type Instance = null;

        public ES3Type_Save() : base(typeof(Save)){ Instance = this; }

        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (Save)obj;
            // Only these two fields are written, so a subclass's own fields are not saved by this
            // type.
            writer.WriteProperty("chapter", instance.chapter, ES3Type_string.Instance);
			writer.WriteProperty("variables", instance.variables);
        }

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (Save)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
                    case "chapter":
						instance.chapter = reader.Read<System.String>(ES3Type_string.Instance);
						break;
                    case "variables":
						instance.variables = reader.Read<System.Collections.Generic.Dictionary<System.String, System.String>>();
						break;
                    // Skipping unmatched names keeps reading in step with the data.
                    default:
                        reader.Skip();
                        break;
                }
            }
        }

        // Creates an empty Save and fills it through the overload above.
        protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new Save();
            this.ReadObject<T>(reader, instance);
            return instance;
        }
    }

    public class ES3Type_SaveArray : ES3ArrayType
    {
        public static ES3Type Instance;

        /// <summary>
        /// Needs ES3Type_Save to be constructed first, or the element type passed is null.
        /// </summary>
        public ES3Type_SaveArray() : base(typeof(Save[]), ES3Type_Save.Instance){ Instance = this; }
    }
}
