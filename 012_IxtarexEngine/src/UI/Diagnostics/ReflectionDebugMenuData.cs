using System;
using System.Reflection;

using Ixtarex.Engine.UI.Data.List;
using Ixtarex.Engine.UI.Controls;

using Ixtarex.Util;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public class ReflectionDebugMenuData : DebugMenuData
    {
        public static ReflectionDebugMenuData Instance { get; private set; }
        public bool IsLoaded { get; private set; }
        const string filename = "debugValues.json";

        public void Load(bool forceLoad = false)
        {
            if (!forceLoad)
            {
                return;
            }

#if OPTIMIZATION
            IsLoaded = false;
            return;
#else
            IsLoaded = true;
#endif

            try
            {

                try
                {
                    foreach (MenuItem item in allItems)
                    {
                        FieldInfo fieldInfo = item.GetType().GetField("Value");

                        if (fieldInfo != null)
                        {
                            var attributes = (DebugAttribute[])fieldInfo.GetCustomAttributes(typeof(DebugAttribute), true);
                            if (attributes.Length > 0)
                            {
                                foreach (DebugAttribute attribute in attributes)
                                {
                                    var converter = new Newtonsoft.Json.Converters.StringEnumConverter();
                                    converter.CamelCaseText = true;

                                    var serializedValue = PersistentDataHandler.LoadFromFile<string>(filename + "_" + attribute.Category + "_" + item.Label);
                                    if (serializedValue != null && serializedValue != "")
                                    {
                                        var obj = Newtonsoft.Json.JsonConvert.DeserializeObject(serializedValue, fieldInfo.FieldType, converter);
                                        MenuManager.SendEvent(obj, item.SendItemEventMethodName + "_" + attribute.Category + "_" + item.Label);
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            PropertyInfo propertyInfo = item.GetType().GetProperty("Value");

                            if (propertyInfo != null)
                            {
                                var attributes = (DebugAttribute[])propertyInfo.GetCustomAttributes(typeof(DebugAttribute), true);
                                if (attributes.Length > 0)
                                {
                                    foreach (DebugAttribute attribute in attributes)
                                    {
                                        var converter = new Newtonsoft.Json.Converters.StringEnumConverter();
                                        converter.CamelCaseText = true;

                                        var serializedValue = PersistentDataHandler.LoadFromFile<string>(filename + "_" + attribute.Category + "_" + item.Label);
                                        if (serializedValue != null && serializedValue != "")
                                        {
                                            var obj = Newtonsoft.Json.JsonConvert.DeserializeObject(serializedValue, propertyInfo.PropertyType, converter);
                                            MenuManager.SendEvent(obj, item.SendItemEventMethodName + "_" + attribute.Category + "_" + item.Label);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    Ixtarex.Logs.Log.Error("[ReflectionDebugMenuData] Failed to serialize Load : " + filename);
                }
            }
            catch
            {
                IsLoaded = false;
            }
        }

        public void Save()
        {
#if OPTIMIZATION
            return;
#endif

            foreach (MenuItem item in allItems)
            {
                FieldInfo fieldInfo = item.GetType().GetField("Value");

                if (fieldInfo != null)
                {
                    var attributes = (DebugAttribute[])fieldInfo.GetCustomAttributes(typeof(DebugAttribute), true);
                    if (attributes.Length > 0)
                    {
                        foreach (DebugAttribute attribute in attributes)
                        {
                            var converter = new Newtonsoft.Json.Converters.StringEnumConverter();
                            converter.CamelCaseText = true;

                            var serializedValue = Newtonsoft.Json.JsonConvert.SerializeObject(fieldInfo.GetValue(item), fieldInfo.FieldType, Newtonsoft.Json.Formatting.None, converter);
                            PersistentDataHandler.SaveToFile(filename + "_" + attribute.Category + "_" + item.Label, serializedValue);
                            break;
                        }
                    }
                }
                else
                {
                    PropertyInfo propertyInfo = item.GetType().GetProperty("Value");

                    if (propertyInfo != null)
                    {
                        var attributes = (DebugAttribute[])propertyInfo.GetCustomAttributes(typeof(DebugAttribute), true);
                        if (attributes.Length > 0)
                        {
                            foreach (DebugAttribute attribute in attributes)
                            {
                                var converter = new Newtonsoft.Json.Converters.StringEnumConverter();
                                converter.CamelCaseText = true;

                                var serializedValue = Newtonsoft.Json.JsonConvert.SerializeObject(propertyInfo.GetValue(item, null), propertyInfo.PropertyType, Newtonsoft.Json.Formatting.None, converter);
                                PersistentDataHandler.SaveToFile(filename + "_" + attribute.Category + "_" + item.Label, serializedValue);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
