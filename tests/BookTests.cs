/*
 * Checks the static Book store. XML documents add texts and codes that are read by id, and an
 * unknown id reads as "404!". clear empties the store, the shipped resources load in the language
 * set in Book.language, and count measures width by character class.
 */
using System.Xml;
using Xunit;

public class BookTests
{
    private static XmlDocument Xml(string text)
    {
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(text);
        return xml;
    }

    [Fact]
    public void TextsAndCodesAreReadByIdUntilCleared()
    {
        // Book is static and shared by every test, so it is cleared first.
        Book.clear();
        Book.add(Xml("<book><text><t id=\"Hi\">Hello</t></text><code><c id=\"Hi\">[next]</c></code></book>"));
        // An id that is already present keeps its first entry, so the reads below still give
        // Hello.
        Book.add(Xml("<book><text><t id=\"Hi\">Again</t></text></book>"));

        Assert.Equal("Hello", Book.read("Hi"));
        Assert.Equal("[next]", Book.readCode("Hi"));
        Assert.Equal("404!", Book.read("Missing"));
        Assert.Equal("404!", Book.readCode("Missing"));
        Book.clear();
        Assert.Equal("404!", Book.read("Hi"));
    }

    [Fact]
    public void TheShippedTextsLoadInTheChosenLanguageWithTheSharedCodes()
    {
        try
        {
            Book.clear();
            Book.language = "ENG";
            Book.load_XML_ResCode("Underline", "C1/AlphaSeven");
            Assert.Equal("Forget what?", Book.read("A7_C1_042"));
            Assert.Equal("[face=player][next]", Book.readCode("A7_C1_042"));
            // After reloading in Spanish the code reads the same, so only the texts depend on the
            // language.
            Book.clear();
            Book.language = "SPA";
            Book.load_XML_ResCode("Underline", "C1/AlphaSeven");
            Assert.Equal("¿Olvidas qué?", Book.read("A7_C1_042"));
            Assert.Equal("[face=player][next]", Book.readCode("A7_C1_042"));
        }
        finally { Book.language = "ENG"; }
    }

    [Fact]
    public void TextWidthCountsEachCharacterClass()
    {
        Assert.Equal(8, Book.count("Hi!"));
        Assert.Equal(6 + 5 + 4 + 3 + 2 + 4, Book.count("m@atiЖ¬"));
    }
}
