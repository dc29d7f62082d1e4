using LitJson;

/// <summary>
/// A parsed JSON reply of the game's web scripts.
/// </summary>
public class Json {

    JsonData data;

    public Json(string text){
        data = JsonMapper.ToObject(text);
    }

    public int getInt(string key){
        return int.Parse(data[key].ToString());
    }

    public string getStr(string key){
        return data[key].ToString();
    }

}
