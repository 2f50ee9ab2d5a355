/*
 * Thin wrapper over Newtonsoft JsonConvert with default settings, except SerializeForJs, which
 * camel-cases property names.
 */
using System;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;

namespace ObviTec.Data.Services
{
	public class JsonService : IJsonService
	{
		public JsonService()
		{
		}

		public string SerializeObject(object value)
		{
			return JsonConvert.SerializeObject(value);
		}

		public string SerializeForJs(object value)
        {
			// A new settings object is built on every call; for example, a property FirstName is
			// written as firstName.
			return JsonConvert.SerializeObject(value, new JsonSerializerSettings
			{
				ContractResolver = new CamelCasePropertyNamesContractResolver()
			});
        }

		public T DeserializeObject<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value);
		}

		public object DeserializeObject(string value, Type type)
        {
			return JsonConvert.DeserializeObject(value, type);
        }
    }
}
