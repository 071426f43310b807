/*
 * A batch of events with its device token, session, sequence number and build type, tagged for
 * MessagePack. RemoveDuplicates rewrites later events in place so they point at an earlier
 * look-alike and keep only the parameters that differ from it. Serialize packs a deep copy made by
 * Clone, and ToDictionary, Matches and Dump give map, comparison and text forms.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cymetec.Platform.MessagePack;
using UnityEngine;

namespace Cymetec
{
    public class EventBatch
    {
        public EventBatch()
        {
            // Events starts as an empty list, so a clone of a batch whose Events is null gets an
            // empty list rather than null.
            Events = new List<Event>();
        }

        [MessagePackMember(0)]
        public string DeviceToken { get; set; }

        [MessagePackMember(1)]
        public string Session { get; set; }

        [MessagePackMember(2)]
        public int Sequence { get; set; }

        [MessagePackMember(3)]
        public int BuildType { get; set; }

        [MessagePackMember(4)]
        public List<Event> Events { get; set; }

        public EventBatch Clone()
        {
            EventBatch cloned = new EventBatch();
            cloned.DeviceToken = DeviceToken;
            cloned.Session = Session;
            cloned.Sequence = Sequence;
            cloned.BuildType = BuildType;
            if (Events != null)
            {
                cloned.Events = new List<Event>(Events.Count);
                for (int i = 0; i < Events.Count; i++)
                {
                    cloned.Events.Add(Events[i].Clone());
                }
            }
            return cloned;
        }

        public Dictionary<string, object> ToDictionary()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            dict.Add("deviceToken", DeviceToken);
            dict.Add("session", Session);
            dict.Add("sequence", Sequence);
            dict.Add("buildType", BuildType);

            var evts = new List<Dictionary<string, object>>();
            // The "events" key is always present, holding an empty list when Events is null.
            dict.Add("events", evts);
            if (Events != null)
            {
                foreach (var evt in Events)
                {
                    evts.Add(evt.ToDictionary());
                }
            }

            return dict;
        }

        public void RemoveDuplicates()
        {
            if (Events != null)
            {
                // Walks from the last event down to index 1, comparing each with every earlier
                // one; going downward means an earlier event is still unmodified, with its name
                // and full parameters, when later events are matched against it.
                for (int i = Events.Count - 1; i > 0; i--)
                {
                    Event evt = Events[i];
                    for (int j = 0; j < i; j++)
                    {
                        Event other = Events[j];
                        // Name and EventType must both match; once evt has matched, its Name is
                        // null, so a later j matches only an earlier event whose Name is also
                        // null.
                        if (other.Name == evt.Name && other.EventType == evt.EventType)
                        {
                            bool isDupe = true;

                            // Exactly one side having parameters rules out a duplicate; both null
                            // leaves isDupe true.
                            if (other.Parameters == null && evt.Parameters != null)
                            {
                                isDupe = false;
                            }
                            else if (other.Parameters != null && evt.Parameters == null)
                            {
                                isDupe = false;
                            }
                            // With both dictionaries set, a duplicate needs every key of the
                            // earlier event present in this one; extra keys here are allowed.
                            if (other.Parameters != null && evt.Parameters != null)
                            {
                                foreach (string key in other.Parameters.Keys)
                                {
                                    if (!evt.Parameters.ContainsKey(key))
                                    {
                                        isDupe = false;
                                        break;
                                    }
                                }
                            }

                            if (isDupe)
                            {
                                // Example: [A{x=1,y=2}, A{x=1,y=3,z=4}] turns the second into
                                // DupeIndex 0, Name null, Parameters {y=3,z=4}.
                                evt.DupeIndex = j;
                                evt.Name = null;

                                // When other has parameters, isDupe guarantees evt has them too,
                                // so the TryGetValue below never meets a null dictionary.
                                if (other.Parameters != null)
                                {
                                    foreach (var kvp in other.Parameters)
                                    {
                                        object value = null;
                                        if (evt.Parameters.TryGetValue(kvp.Key, out value))
                                        {
                                            bool isRemoveDupParameter = true;
                                            // A key is dropped only when both values are null or
                                            // equal by Equals; differing values stay so the event
                                            // still carries them.
                                            if (kvp.Value == null && value == null)
                                            {
                                                isRemoveDupParameter = true;
                                            }
                                            else if (kvp.Value == null && value != null)
                                            {
                                                isRemoveDupParameter = false;
                                            }
                                            else if (kvp.Value != null && value == null)
                                            {
                                                isRemoveDupParameter = false;
                                            }
                                            else
                                            {
                                                if (kvp.Value.Equals(value) == false)
                                                {
                                                    isRemoveDupParameter = false;
                                                }
                                            }

                                            if (isRemoveDupParameter)
                                            {
                                                evt.Parameters.Remove(kvp.Key);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "[EventBatch: DeviceToken={0}, Session={1}, Sequence={2}, BuildType={3}, Events.Count={4}]", DeviceToken, Session, Sequence, BuildType, Events.Count);
        }

        public string Dump()
        {
            string str = ToString() + "\n";
            foreach (var evt in Events)
            {
                str += "\t" + evt.Dump() + "\n";
            }
            return str;
        }

        public bool Matches(EventBatch other)
        {
            // Batch fields and event counts must match before events are compared pairwise by
            // index.
            bool ret = DeviceToken == other.DeviceToken &&
                Session == other.Session &&
                Sequence == other.Sequence &&
                BuildType == other.BuildType &&
                Events.Count == other.Events.Count;
            if (!ret)
            {
                Debug.Log("EventBatch props don't match");
            }
            if (ret)
            {
                for (int i = 0; i < Events.Count; i++)
                {
                    // Stops at the first event that fails; Event.Matches logs the reason.
                    if (Events[i].Matches(other.Events[i]) == false)
                    {
                        ret = false;
                        break;
                    }
                }
            }
            return ret;
        }

        public byte[] Serialize()
        {
            // Serializes a fresh Clone instead of this instance; duplicates are not removed on
            // this path.
            var copy = Clone();
            return MsgPackSerializer.SerializeObject(copy);
        }
    }
}
