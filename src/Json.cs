using LitJson;

/// <summary>
/// A parsed JSON reply of the game's web scripts. A key the reply lacks reads as 0 or an empty
/// string.
/// </summary>
public class Json {

    JsonData data;

    public Json(string text){
        data = JsonMapper.ToObject(text);
    }

    public int getInt(string key){
        if(!data.ContainsKey(key)) return 0;
        return int.Parse(data[key].ToString());
    }

    public string getStr(string key){
        if(!data.ContainsKey(key)) return string.Empty;
        return data[key].ToString();
    }

}
