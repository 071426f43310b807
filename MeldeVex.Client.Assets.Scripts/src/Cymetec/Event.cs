/*
 * One analytics event tagged for MessagePack, with helpers to turn it into a dictionary, copy it,
 * compare it and print it. DupeIndex starts at -1; EventBatch.RemoveDuplicates later sets it to an
 * earlier event's index and clears Name. Matches compares field by field and tolerates parameter
 * values of different numeric types.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cymetec.Platform.MessagePack;
using UnityEngine;

namespace Cymetec
{
    public class Event
    {
        public Event()
        {
            // -1 marks an event that does not refer to an earlier one; RemoveDuplicates only
            // writes indexes of 0 or more.
            DupeIndex = -1;
        }

        [MessagePackMember(0)]
        public long Time { get; set; }

        [MessagePackMember(1)]
        public int Priority { get; set; }

        [MessagePackMember(2)]
        public int EventType { get; set; }

        [MessagePackMember(3)]
        public string Name { get; set; }

        [MessagePackMember(4)]
        public int DupeIndex { get; set; }

        [MessagePackMember(5)]
        public Dictionary<string, object> Parameters { get; set; }

        public Dictionary<string, object> ToDictionary() 
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            dict.Add("time", Time);
            dict.Add("priority", Priority);
            dict.Add("eventType", EventType);
            dict.Add("name", Name);
            // Output keys differ from the property names, e.g. DupeIndex is written as
            // "duplicateIndex"; "properties" may hold null.
            dict.Add("duplicateIndex", DupeIndex);
            dict.Add("properties", Parameters);

            return dict;
        }

        public Event Clone()
        {
            Event cloned = new Event();
            cloned.Time = Time;
            cloned.Priority = Priority;
            cloned.EventType = EventType;
            cloned.Name = Name;
            cloned.DupeIndex = DupeIndex;
            if (Parameters != null)
            {
                // The dictionary is new but its values are the same objects, so a mutable value is
                // shared with the source; a null Parameters stays null.
                cloned.Parameters = new Dictionary<string, object>(Parameters.Count);
                foreach (var kvp in Parameters)
                {
                    cloned.Parameters[kvp.Key] = kvp.Value;
                }
            }
            return cloned;
        }

        public bool Matches(Event other)
        {
            // Parameters must be both null or both set before any key is compared.
            bool ret = Time == other.Time &&
                Priority == other.Priority &&
                EventType == other.EventType &&
                Name == other.Name &&
                DupeIndex == other.DupeIndex &&
                ((Parameters == null && other.Parameters == null) || (Parameters != null && other.Parameters != null));
            
            if (!ret)
            {
                Debug.Log("Event props don't match");
            }

            if (ret && Parameters != null)
            {
                // Only this event's keys are walked, so a key present only in other does not
                // change the result.
                foreach (var kvp in Parameters)
                {
                    if (!other.Parameters.ContainsKey(kvp.Key))
                    {
                        Debug.Log("Only one event has the parameter " + kvp.Key + " but other doesn't");
                        ret = false;
                        break;
                    }
                    // object != compares references, so equal boxed numbers still reach the
                    // conversion branch.
                    if (kvp.Value != other.Parameters[kvp.Key])
                    {
                        object otherValue = other.Parameters[kvp.Key];
                        if (kvp.Value != null && otherValue != null)
                        {
                            Type toType = kvp.Value.GetType();
                            // Other's value is converted to this value's type, e.g. int 5 against
                            // long 5L converts 5L to int 5 and matches; Convert.ChangeType throws
                            // for values it cannot convert.
                            object converted = Convert.ChangeType(otherValue, toType);
                            ret = kvp.Value.Equals(converted);
                        }
                        else
                        {
                            ret = kvp.Value == otherValue;
                        }

                        if (!ret)
                        {
                            Debug.Log("Event parameter " + kvp.Key + "=[" + kvp.Value + "] doesn't match [" + other.Parameters[kvp.Key] + "]");
                            break;
                        }
                    }
                }
            }

            return ret;
        }

        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "[Event: Time={0}, Priority={1}, EventType={2}, Name={3}, DupeIndex={4}, Parameters={5}]", Time, Priority, EventType, Name, DupeIndex, Parameters);
        }

        public string Dump()
        {
            string str = ToString() + "\n";
            foreach (var kvp in Parameters)
            {
                str += "\t" + kvp.Key + "=" + kvp.Value + "\n";
            }
            return str;
        }
    }
}
