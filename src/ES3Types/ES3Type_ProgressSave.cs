/*
 * Easy Save 3 type that writes a ProgressSave as six named properties and reads them back by name.
 * Reading walks the properties present in the data, assigns the known ones and skips the rest. A
 * property absent from the data leaves that field as the new object has it. The array type takes
 * the element type's static Instance, so the element type has to be constructed first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ES3Types;


namespace ES3Types
{
    [ES3PropertiesAttribute(new string[]{"currentRecordId", "currentRecordIsScrambled", "uploads", "triggeredHints", "chapter", "variables"})]
    public class ES3Type_ProgressSave : ES3ObjectType
    {
        // Set by the constructor, so it stays null until one instance exists.
        public static ES3Type Instance = null;

        public ES3Type_ProgressSave() : base(typeof(ProgressSave)){ Instance = this; }

        // Also writes chapter and variables, inherited from Save. The lists and the dictionary are
        // passed without a type instance, unlike the string and bool fields.
        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (ProgressSave)obj;
            
            writer.WriteProperty("currentRecordId", instance.currentRecordId, ES3Type_string.Instance);
            writer.WriteProperty("currentRecordIsScrambled", instance.currentRecordIsScrambled, ES3Type_bool.Instance);
            writer.WriteProperty("uploads", instance.uploads);
            writer.WriteProperty("triggeredHints", instance.triggeredHints);
			writer.WriteProperty("chapter", instance.chapter, ES3Type_string.Instance);
			writer.WriteProperty("variables", instance.variables);
        }

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (ProgressSave)obj;
            // Property order in the data does not matter, since each name is matched on its own.
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
                    
                    case "currentRecordId":
						instance.currentRecordId = reader.Read<System.String>(ES3Type_string.Instance);
						break;
                    case "currentRecordIsScrambled":
						instance.currentRecordIsScrambled = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
                    case "uploads":
						instance.uploads = reader.Read<System.Collections.Generic.List<Upload>>();
						break;
                    case "triggeredHints":
						instance.triggeredHints = reader.Read<System.Collections.Generic.List<HintTrigger>>();
						break;
                    case "chapter":
						instance.chapter = reader.Read<System.String>(ES3Type_string.Instance);
						break;
                    case "variables":
						instance.variables = reader.Read<System.Collections.Generic.Dictionary<System.String, System.String>>();
						break;
                    default:
                        // Unknown names are skipped, so data that has extra properties still
                        // loads.
                        reader.Skip();
                        break;
                }
            }
        }

        // Creates a fresh ProgressSave and fills it through the overload above.
        protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new ProgressSave();
            this.ReadObject<T>(reader, instance);
            return instance;
        }
    }
    
    public class ES3Type_ProgressSaveArray : ES3ArrayType
    {
        public static ES3Type Instance;

        /// <summary>
        /// Passes ES3Type_ProgressSave.Instance, which is still null if no ES3Type_ProgressSave has
        /// been constructed yet.
        /// </summary>
        public ES3Type_ProgressSaveArray() : base(typeof(ProgressSave[]), ES3Type_ProgressSave.Instance){ Instance = this; }
    }
}
