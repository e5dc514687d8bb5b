using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Static store of loaded texts and codes, keyed by id; entries stay until clear() is called.
/// </summary>
public static class Book
{
    /// <summary>
    /// Folder name under the game folder that load_XML_Res reads from, so it must be set before
    /// loading.
    /// </summary>
    public static string language = "ENG";

    public static Dictionary<string, string> book = new Dictionary<string, string>();

    public static Dictionary<string, string> code = new Dictionary<string, string>();

    /// <summary>
    /// Unlike add(), a duplicate id here throws from Dictionary.Add instead of logging.
    /// </summary>
    public static void addOne(string id, string value)
    {
        Book.book.Add(id, value);
        Debug.Log(string.Concat(new string[]
        {
            "ID: ",
            id,
            " / Value: ",
            Book.book[id]
        }));
        Debug.Log("Book count: " + Book.book.Count);
    }

    public static void load_XML_Res(string gameFolder, string pathFile)
    {
        XmlDocument xmlDocument = new XmlDocument();
        // No resolver, so the XML cannot pull in external entities or DTDs.
        xmlDocument.XmlResolver = null;
        // Path is gameFolder/language/pathFile under Resources; a missing asset makes the cast
        // null and .text throws.
        xmlDocument.LoadXml((Resources.Load(gameFolder + "/" + Book.language + "/" + pathFile) as TextAsset).text);
        Book.add(xmlDocument);
    }

    /// <summary>
    /// Loads gameFolder/CODE/pathFile first, then the same file name from the language folder, so
    /// both must exist.
    /// </summary>
    public static void load_XML_ResCode(string gameFolder, string pathFile)
    {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml((Resources.Load(gameFolder + "/CODE/" + pathFile) as TextAsset).text);
        Book.add(xmlDocument);
        Book.load_XML_Res(gameFolder, pathFile);
    }

    /// <summary>
    /// Only children of the first &lt;text&gt; and &lt;code&gt; elements under the root are read;
    /// the first occurrence of an id wins and later ones are logged as errors.
    /// </summary>
    public static void add(XmlDocument xml)
    {
        bool flag = xml.SelectSingleNode("//text") != null;
        if (flag)
        {
            foreach (object obj in xml.DocumentElement["text"])
            {
                // Every child must be an element; a comment or text node inside <text> or <code>
                // makes this cast throw.
                XmlElement xmlElement = (XmlElement)obj;
                string attribute = xmlElement.GetAttribute("id");
                bool flag2 = !Book.book.ContainsKey(attribute);
                if (flag2)
                {
                    Book.book.Add(xmlElement.GetAttribute("id"), xmlElement.InnerText);
                }
                else
                {
                    Debug.LogError("Duplicated ID in book: " + attribute);
                }
            }
        }
        bool flag3 = xml.SelectSingleNode("//code") != null;
        if (flag3)
        {
            foreach (object obj2 in xml.DocumentElement["code"])
            {
                XmlElement xmlElement2 = (XmlElement)obj2;
                string attribute2 = xmlElement2.GetAttribute("id");
                bool flag4 = !Book.code.ContainsKey(attribute2);
                if (flag4)
                {
                    Book.code.Add(xmlElement2.GetAttribute("id"), xmlElement2.InnerText);
                }
                else
                {
                    Debug.LogError("Duplicated ID in code: " + attribute2);
                }
            }
        }
    }

    public static XmlDocument load_XML_Stream(string gameFolder, string pathFile)
    {
        return null;
    }

    /// <summary>
    /// Missing ids return "404!" so the gap shows on screen rather than throwing.
    /// </summary>
    public static string read(string id)
    {
        bool flag = Book.book.ContainsKey(id);
        string result;
        if (flag)
        {
            result = Book.book[id];
        }
        else
        {
            Debug.LogError("ID '" + id + "' not found! (Missing text?)");
            result = "404!";
        }
        return result;
    }

    public static string readCode(string id)
    {
        bool flag = Book.code.ContainsKey(id);
        string result;
        if (flag)
        {
            result = Book.code[id];
        }
        else
        {
            Debug.LogError("ID '" + id + "' not found! (Missing code?)");
            result = "404!";
        }
        return result;
    }

    public static void clear()
    {
        Book.book.Clear();
        Book.code.Clear();
    }

    /// <summary>
    /// Estimated pixel width of a string using per-character widths, checked widest class first.
    /// For example, "Hi!" gives 4 + 2 + 2 = 8.
    /// </summary>
    public static int count(string textToCount)
    {
        int num = 0;
        foreach (char c in textToCount.ToCharArray())
        {
            bool flag = "mMwW#©Øø".Contains(string.Empty + c);
            if (flag)
            {
                num += 6;
            }
            else
            {
                bool flag2 = "@~Ææ".Contains(string.Empty + c);
                if (flag2)
                {
                    num += 5;
                }
                else
                {
                    bool flag3 = "abcdefghjklnopqrsuvxyzABCDEFGHJKLNOPQRSUVXYZ\"$%*+-/023456789<=>\\^_{}¢£¨ÁÉÑÓÚáéñóú".Contains(string.Empty + c);
                    if (flag3)
                    {
                        num += 4;
                    }
                    else
                    {
                        bool flag4 = "tT()?[]¿Íí".Contains(string.Empty + c);
                        if (flag4)
                        {
                            num += 3;
                        }
                        else
                        {
                            bool flag5 = " \u00A0iI·!',.1:;`|¡¦".Contains(string.Empty + c);
                            if (flag5)
                            {
                                num += 2;
                            }
                            else
                            {
                                // This character adds no width.
                                bool flag6 = "¬".Contains(string.Empty + c);
                                if (flag6)
                                {
                                    num = num;
                                }
                                else
                                {
                                    // Any character not listed counts as 4, the common width.
                                    num += 4;
                                }
                            }
                        }
                    }
                }
            }
        }
        return num;
    }
}
