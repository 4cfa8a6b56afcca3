/*
 * Easy Save 3 type that writes an Upload as six named properties and reads them back by name. Each
 * field is written with an explicit type instance except sequence_tags, which is a list. Reading
 * assigns known names in whatever order they appear, skips unknown ones, and leaves absent fields
 * as the new object has them. The array type builds on the element type's static Instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ES3Types;


namespace ES3Types
{
    [ES3PropertiesAttribute(new string[]{"sequence_id", "program_id", "loop_id", "timestamp", "consumed", "sequence_tags"})]
    public class ES3Type_Upload : ES3ObjectType
    {
        // Set when the constructor runs, and null before that.
        public static ES3Type Instance = null;

        public ES3Type_Upload() : base(typeof(Upload)){ Instance = this; }

        // Writes consumed too, which the Upload constructor with arguments does not set.
        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (Upload)obj;
            
            writer.WriteProperty("sequence_id", instance.sequence_id, ES3Type_string.Instance);
            writer.WriteProperty("program_id", instance.program_id, ES3Type_string.Instance);
            writer.WriteProperty("loop_id", instance.loop_id, ES3Type_int.Instance);
            writer.WriteProperty("timestamp", instance.timestamp, ES3Type_float.Instance);
            writer.WriteProperty("consumed", instance.consumed, ES3Type_bool.Instance);
            writer.WriteProperty("sequence_tags", instance.sequence_tags);
        }

        // Read types match the write side: string ids, an int loop_id, a float timestamp, a bool
        // and a list of strings.
        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (Upload)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
                    
                    case "sequence_id":
						instance.sequence_id = reader.Read<System.String>(ES3Type_string.Instance);
						break;
                    case "program_id":
						instance.program_id = reader.Read<System.String>(ES3Type_string.Instance);
						break;
                    case "loop_id":
						instance.loop_id = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
                    case "timestamp":
						instance.timestamp = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
                    case "consumed":
						instance.consumed = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
                    case "sequence_tags":
						instance.sequence_tags = reader.Read<System.Collections.Generic.List<System.String>>();
						break;
                    default:
                        // Skipping unknown properties lets data with extra fields still load.
                        reader.Skip();
                        break;
                }
            }
        }

        // Starts from the parameterless Upload constructor, so unread fields keep their defaults.
        protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new Upload();
            this.ReadObject<T>(reader, instance);
            return instance;
        }
    }
    
    public class ES3Type_UploadArray : ES3ArrayType
    {
        public static ES3Type Instance;

        /// <summary>
        /// Uses ES3Type_Upload.Instance, which stays null until an ES3Type_Upload exists.
        /// </summary>
        public ES3Type_UploadArray() : base(typeof(Upload[]), ES3Type_Upload.Instance){ Instance = this; }
    }
}
