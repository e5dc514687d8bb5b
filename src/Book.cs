/*
 * Keeps two static id-to-string tables, one for text in the current language and one for codes,
 * filled from XML TextAssets under Resources. load_XML_ResCode parses the CODE copy of a file and
 * then the language copy of the same path, and both go through add, which reads the children of
 * the root's <text> and <code> elements. read and readCode log an error and return "404!" for a
 * missing id. clear empties both tables. count sums a width for each character of a string.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public static class Book
{
    /// <summary>
    /// Names the resource subfolder, so a change only affects files loaded afterwards.
    /// </summary>
    public static string language = "ENG";

    public static Dictionary<string, string> book = new Dictionary<string, string>();

    public static Dictionary<string, string> code = new Dictionary<string, string>();

    public static void addOne(string id, string value)
    {
        // Dictionary.Add throws on a repeated id, whereas add logs the repeat and keeps the first
        // value.
        book.Add(id, value);
        Debug.Log("ID: " + id + " / Value: " + book[id]);
        Debug.Log("Book count: " + book.Count);
    }

    public static void load_XML_Res(string gameFolder, string pathFile)
    {
        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched while parsing.
        xmlDocument.XmlResolver = null;
        // The resource path has no extension, e.g. folder "G", language "ENG" and file "menu" load
        // "G/ENG/menu".
        xmlDocument.LoadXml((Resources.Load(gameFolder + "/" + language + "/" + pathFile) as TextAsset).text);
        add(xmlDocument);
    }

    public static void load_XML_ResCode(string gameFolder, string pathFile)
    {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml((Resources.Load(gameFolder + "/CODE/" + pathFile) as TextAsset).text);
        add(xmlDocument);
        // The language file is read after the code file, so an id found in both logs an error and
        // keeps the code file's value.
        load_XML_Res(gameFolder, pathFile);
    }

    public static void add(XmlDocument xml)
    {
        if (xml.SelectSingleNode("//text") != null)
        {
            // Every child must be an element; a comment or text node inside <text> or <code>
            // makes the loop's cast throw.
            foreach (XmlElement element in xml.DocumentElement["text"])
            {
                string id = element.GetAttribute("id");
                if (!book.ContainsKey(id))
                {
                    // InnerText joins all descendant text and drops any markup inside the element.
                    book.Add(id, element.InnerText);
                }
                else
                {
                    Debug.LogError("Duplicated ID in book: " + id);
                }
            }
        }
        if (xml.SelectSingleNode("//code") != null)
        {
            foreach (XmlElement element in xml.DocumentElement["code"])
            {
                string id = element.GetAttribute("id");
                if (!code.ContainsKey(id))
                {
                    code.Add(id, element.InnerText);
                }
                else
                {
                    Debug.LogError("Duplicated ID in code: " + id);
                }
            }
        }
    }

    public static XmlDocument load_XML_Stream(string gameFolder, string pathFile)
    {
        return null;
    }

    public static string read(string id)
    {
        if (book.ContainsKey(id))
        {
            return book[id];
        }
        else
        {
            Debug.LogError("ID '" + id + "' not found! (Missing text?)");
            // Returns a visible placeholder instead of throwing, so a missing id shows up on
            // screen.
            return "404!";
        }
    }

    public static string readCode(string id)
    {
        if (code.ContainsKey(id))
        {
            return code[id];
        }
        else
        {
            Debug.LogError("ID '" + id + "' not found! (Missing code?)");
            return "404!";
        }
    }

    public static void clear()
    {
        // Call before reloading, otherwise every id already present is reported as a duplicate.
        book.Clear();
        code.Clear();
    }

    /// <summary>
    /// Returns the width in units, e.g. "Hi!" is 4 + 2 + 2 = 8.
    /// </summary>
    public static int count(string textToCount)
    {
        int width = 0;
        foreach (char c in textToCount)
        {
            if ("mMwW#©Øø".Contains(c))
            {
                width += 6;
            }
            else if ("@~Ææ".Contains(c))
            {
                width += 5;
            }
            else if ("abcdefghjklnopqrsuvxyzABCDEFGHJKLNOPQRSUVXYZ\"$%*+-/023456789<=>\\^_{}¢£¨ÁÉÑÓÚáéñóú".Contains(c))
            {
                width += 4;
            }
            else if ("tT()?[]¿Íí".Contains(c))
            {
                width += 3;
            }
            else if (" \u00A0iI·!',.1:;`|¡¦".Contains(c))
            {
                width += 2;
            }
            // "¬" adds no width; any character not listed counts as 4, the common width.
            else if (c != '¬')
            {
                width += 4;
            }
        }
        return width;
    }
}
