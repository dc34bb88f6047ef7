/*
 * Reads typed values out of a string-keyed dictionary of parsed data and turns nested lists in it
 * into scenario objects. A missing key is handled quietly: scalar reads log an error and return a
 * default value, a zero vector or null, while the list builders return an empty array. Every list
 * builder reads its raw list through Get<List<object>>. It then constructs one ScenarioLashing,
 * ErrorAlternative, LashingErrorAlternative or ScenarioError per element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace dratetia
{
    public static class DataParser
    {
        /// <summary>
        /// A mismatched stored type is only logged and the cast is still attempted, so an
        /// incompatible value throws InvalidCastException after the log line.
        /// </summary>
        public static T Get<T>(Dictionary<string, object> data, string key)
        {
            if(!data.ContainsKey(key))
            {
                Debug.LogError("Json data does not contain key: " + key);
                // default(T) is null for reference types and zero for numeric types, so callers
                // get no exception on a missing key.
                return default(T);
            }
            // An int is read as long and then converted, so integers must be stored as long; a
            // value outside int range makes Convert.ChangeType throw OverflowException.
            if (typeof(T) == typeof(int))
            {
                return (T)Convert.ChangeType(Get<long>(data, key), typeof(T));
            }
            if (data[key].GetType() != typeof(T))
            {
                Debug.Log("Faulty cast: " + key + " is " + data[key].GetType() + " but casts to " + typeof(T));
            }
            return (T)data[key];
        }

        public static Vector3 GetVector3(Dictionary<string, object> data, string key)
        {
            if (!data.ContainsKey(key))
            {
                Debug.LogError("Json data does not contain key: " + key);
                return Vector3.zero;
            }

            Vector3 vector = Vector3.zero;
            // The value must be a string such as "1, 2.5, 3". A non-string value makes the cast
            // throw, and an empty or non-numeric part such as in "1,,2" makes float.Parse throw.
            string[] values = ((string)data[key]).Split(',');
            if (values.Length > 3)
            {
                Debug.LogWarning("Parsing vector with size.length > 3");
            }
            // Missing components stay zero, so "1,2" gives (1, 2, 0). Parts after the third are
            // ignored.
            for (int i = 0; i < values.Length && i < 3; i++)
            {
                // The invariant culture makes '.' the decimal separator whatever the device
                // locale, so "2.5" parses the same everywhere.
                vector[i] = float.Parse(values[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            }

            return vector;
        }

        public static LocalizedString GetLocalizedString(Dictionary<string, object> data, string key)
        {
            if(!data.ContainsKey(key))
            {
                Debug.LogError("Tried to create a LocalizedString but the data lacked the specified key: \"" + key + "\"");
                return null;
            }
            // A value that is not a dictionary reaches the constructor as null through the
            // as-cast.
            return new LocalizedString(data[key] as Dictionary<string, object>);
        }

        public static bool TryParseEnum<TEnum>(string value, out TEnum result) where TEnum : struct, IConvertible
        {
            // IsDefined with a string matches exact, case-sensitive member names only. A numeric
            // string like "1" therefore fails here even though Enum.Parse would accept it, and
            // null fails without throwing.
            bool success = value == null ? false : Enum.IsDefined(typeof(TEnum), value);
            result = success ? (TEnum)Enum.Parse(typeof(TEnum), value) : default(TEnum);
            return success;
        }

        public static ScenarioLashing[] GetLashings(Dictionary<string, object> data, string key, ScenarioCargo cargo, Scenario scenario)
        {
            // Unlike Get, a missing key is not logged, because an absent list simply means no
            // lashings.
            if(!data.ContainsKey(key))
            {
                return new ScenarioLashing[0];
            }
              
            List<object> listData = Get<List<object>>(data, key);
            List<ScenarioLashing> lashings = new List<ScenarioLashing>();
            for (int i = 0; i < listData.Count; i++)
            {
                Dictionary<string, object> resolvedData = listData[i] as Dictionary<string, object>;

                // This first instance is built only to read its Count. The inner loop then adds
                // that many fresh instances built from the same data. An entry with Count 3
                // contributes three separate objects, and Count 0 contributes none.
                ScenarioLashing lashing = new ScenarioLashing(resolvedData, cargo, scenario);
                for(int j = 0; j < lashing.Count; j++)
                {
                    lashings.Add(new ScenarioLashing(resolvedData, cargo, scenario));
                }
            }
            return lashings.ToArray();
        }

        public static ErrorAlternative[] GetErrorAlternatives(Dictionary<string, object> data, string key)
        {
            if (!data.ContainsKey(key))
            {
                return new ErrorAlternative[0];
            }

            List<object> listData = Get<List<object>>(data, key);
            ErrorAlternative[] errorAlternatives = new ErrorAlternative[listData.Count];
            for (int i = 0; i < errorAlternatives.Length; i++)
            {
                // An element that is not a string is passed on as null.
                errorAlternatives[i] = new ErrorAlternative(listData[i] as string);
            }
            return errorAlternatives;
        }

        public static LashingErrorAlternative[] GetLashingErrorAlternatives(Dictionary<string, object> data, string key)
        {
            if (!data.ContainsKey(key))
            {
                return new LashingErrorAlternative[0];
            }

            List<object> listData = Get<List<object>>(data, key);
            LashingErrorAlternative[] errorAlternatives = new LashingErrorAlternative[listData.Count];
            for (int i = 0; i < errorAlternatives.Length; i++)
            {
                errorAlternatives[i] = new LashingErrorAlternative(listData[i] as string);
            }
            return errorAlternatives;
        }

        public static ScenarioError[] GetErrors(Dictionary<string, object> data, string key, Scenario scenario, bool isLashing)
        {
            if(!data.ContainsKey(key))
            {
                return new ScenarioError[0];
            }
            
            List<object> errorData = Get<List<object>>(data, key);
            ScenarioError[] errors = new ScenarioError[errorData.Count];
            for (int i = 0; i < errors.Length; i++)
            {
                // isLashing is passed unchanged to every error built from this list.
                errors[i] = new ScenarioError(errorData[i] as Dictionary<string, object>, scenario, isLashing);
            }
            return errors;
        }
    }
}
