/*
 * Loads an XML text resource once into a list of string tables, one per type element in document
 * order, and then answers lookups by table index and key. Load must run before GetString or
 * GetNbType; those two only log an error when it has not.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

/*
 * XmlLoader
 * XMLファイルを読み込み、Unicodeデータを取得する
 */
public class XmlLoader
{
    private bool m_isLoaded;
    private string m_path;

    /// <summary>
    /// Index i holds the entries of the i-th type element.
    /// </summary>
    private List<Dictionary<string, string>> m_types = new List<Dictionary<string, string>>();

    // 入力されたcat IDを持つ文字列データを返す。
    public string GetString(int _type, string _cat)
    {
        if (m_isLoaded == false)
        {
            Debug.LogError("Xml is not loaded.");
        }
        string ret;
        // A missing key leaves ret null; an index outside 0 to GetNbType()-1 throws.
        m_types[_type].TryGetValue(_cat, out ret);
        return ret;
    }

    public int GetNbType()
    {
        if (m_isLoaded == false)
        {
            Debug.LogError("Xml is not loaded.");
        }
        return m_types.Count;
    }

    // XMLファイルを読み込む
    public void Load(string _path)
    {
        // A second Load is rejected even for another path, keeping the first data.
        if (m_isLoaded == true)
        {
            Debug.LogError("Xml is already loaded." + m_path);
            return;
        }

        // ファイルオープン
        m_path = _path;
        TextAsset xml = Resources.Load(_path) as TextAsset;

        // XML解析
        Debug.Log(xml);
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, external entities and DTDs are not fetched.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xml.text);

        // 言語データリスト生成
        XmlNodeList xmlType = xmlDoc.GetElementsByTagName("type");

        // 子供データを検出
        foreach (XmlNode type_opt in xmlType)
        {
            // 要素を取得
            XmlNodeList childList = type_opt.ChildNodes;
            Dictionary<string, string> type = new Dictionary<string, string>();
            // 子供のデータを登録
            foreach (XmlNode child_opt in childList)
            {
                // Children named object are keyed by their name attribute and all other children
                // by their node name; a repeated key within one type makes Dictionary.Add throw,
                // which stops the load before m_isLoaded is set.
                if (child_opt.Name == "object")
                {
                    type.Add( child_opt.Attributes["name"].Value , child_opt.InnerText  ) ;
                }
                else
                {
                    type.Add( child_opt.Name, child_opt.InnerText );                
                }
            }
            m_types.Add(type);
        }
        m_isLoaded = true;
    }
}
