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
        Book.clear();
        Book.add(Xml("<book><text><t id=\"Hi\">Hello</t></text><code><c id=\"Hi\">[next]</c></code></book>"));
        Book.add(Xml("<book><text><t id=\"Hi\">Again</t></text></book>"));

        Assert.Equal("Hello", Book.read("Hi"));
        Assert.Equal("[next]", Book.readCode("Hi"));
        Assert.Equal("404!", Book.read("Missing"));
        Assert.Equal("404!", Book.readCode("Missing"));
        Book.clear();
        Assert.Equal("404!", Book.read("Hi"));
    }

    [Fact]
    public void TextWidthCountsEachCharacterClass()
    {
        Assert.Equal(8, Book.count("Hi!"));
        Assert.Equal(6 + 5 + 4 + 3 + 2 + 4, Book.count("m@atiЖ¬"));
    }
}
