using System.Xml.Linq;
using Transport;
using Xunit;

namespace Tests.Transport
{
    public class MarkupTests
    {
        [Fact]
        public void HtmlWriterAndTemplateBuilderMakeAPageWhoseTagsNestAndClose()
        {
            var page = new HtmlWriter();
            page.AppendDoctype().OpenLinkTag("en").OpenTagQ().AddStyleSheet(TemplateBuilder.CreateDefault()).CloseTagB();
            page.OpenTagR().AddClassTagN("Title & more").OpenTagAP().OpenTagAT().AddClassTagY("cell").CloseTagAD().CloseTagZ();
            page.AddInputTag(null, "post").AddFormTag(null, "user", "x\"y").AddButtonTag("go", "Send").CloseTagAH();
            page.AddTextWithSuffix("/page?a=1", "b=2").AppendEncodedText("link").CloseTagV().AddMetaTag("/i.png", null).CloseTagC().CloseTagA();

            string html = page.ToString();
            string doctype = html.Substring(0, html.IndexOf('<', 1));
            XElement root = XDocument.Parse(html.Substring(doctype.Length)).Root;
            Assert.Equal("<!DOCTYPE html>", doctype);
            Assert.Equal("html", root.Name.LocalName);
            Assert.Equal(new[] { "head", "body" }, root.Elements().Select(e => e.Name.LocalName));
            Assert.Contains("box-sizing:border-box;", root.Element("head").Value);
            XElement body = root.Element("body");
            Assert.Equal("Title & more", body.Element("h1").Value);
            Assert.Equal("cell", body.Element("table").Element("tr").Element("td").Value);
            Assert.Equal("POST", body.Element("form").Attribute("method").Value);
            Assert.Equal("x\"y", body.Element("form").Element("input").Attribute("value").Value);
            Assert.Equal("/page?a=1&b=2", body.Element("a").Attribute("href").Value);
            Assert.Equal("", body.Element("img").Attribute("alt").Value);
        }

        [Fact]
        public void MimeTypeFollowsTheLastExtension()
        {
            Assert.Equal("text/css", CommandRouter.ResolveAlias("/s/site.CSS"));
            Assert.Equal("image/jpeg", CommandRouter.ResolveAlias("a.tar.jpeg"));
            Assert.Equal("application/json", CommandRouter.ResolveAlias("data.json"));
            Assert.Equal("text/html", CommandRouter.ResolveAlias("/"));
            Assert.Equal("text/html", CommandRouter.ResolveAlias("v1.2/file"));
        }
    }
}
