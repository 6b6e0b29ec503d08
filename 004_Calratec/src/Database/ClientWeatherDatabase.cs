/*
 * Collects client weather data in a static map keyed by WeatherId.
 */
using Calratec.GameModels.Models.Weather;
using DorleZa.Shared.Helpers;

namespace Calratec.Database;

public static class ClientWeatherDatabase
{
	public const string SuffixName = "*weather:name";

	public static readonly Dictionary<string, ClientWeatherData> Data = new();

	public static void AddWeatherDatas(List<ClientWeatherData> datas)
	{
		foreach (ClientWeatherData data in datas)
		{
			string id = data.WeatherId;
			if (Data.ContainsKey(id))
			{
				WarningHelper.Warning($"Detected duplicate weather type id '{id}'.");
			}
			// A non-null name becomes the id plus SuffixName, for example "rain" gives
			// "rain*weather:name". A duplicate id warns above and is still overwritten below.
			if (data.Name != null)
			{
				data.Name = id + SuffixName;
			}
			Data[id] = data;
		}
	}
}
