using UnityEngine;

public class LanguageType {


    public int ID;          //уникальный идентификатор
    public string Key;               //ссылка на строку текст таблице
    public string Name; //название языка

    /// <summary>
    /// The arguments are stored as given, with no null or duplicate-ID checks.
    /// </summary>
    public LanguageType(int id, string key, string n) {
        ID = id;
        Key = key;
        Name = n;
    }


}
