/*
 * Parses JSON text with JsonFx into a string-keyed dictionary, giving an empty dictionary when the
 * root is not a JSON object.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

namespace Assets.Scripts.Utilities
{
    public static class JsonUtil
    {
        public static Dictionary<string, Object> DeserializeJsonText(this string text)
        {
            JsonReader jsonReader = new JsonReader(text);
            Dictionary<string, object> gameMessageDataObject = null;
            try
            {
                gameMessageDataObject = jsonReader.Deserialize() as Dictionary<string, object>;
            }
            finally
            {
                // This runs even if Deserialize throws, but the exception still propagates out of
                // the method.
                if (gameMessageDataObject == null)
                {
                    gameMessageDataObject = new Dictionary<string, object>();
                }
            }
            return gameMessageDataObject;
        }
    }
}
