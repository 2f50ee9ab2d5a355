/*
 * JSON conversion contract; in JsonService, SerializeForJs differs only by camel-casing property
 * names.
 */
using System;

namespace ObviTec.Data.Services
{
	public interface IJsonService
	{
		string SerializeObject(object value);
		string SerializeForJs(object value);
		T DeserializeObject<T>(string value);
		object DeserializeObject(string value, Type type);
	}
}
