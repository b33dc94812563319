/*
 * Pins the shared helper extensions to fixed inputs and expected outputs: assembly metadata and
 * files, text and number conversions, Polish date wording, and XElement utilities. Each assertion
 * is one worked case, so a change in a helper shows up as the exact value that moved.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BRIDEDEX.CMS.Core.Reflection;
using Xunit;

namespace BRIDEDEX.Tests
{
    public class HelperTests
    {
        [Fact]
        public void AssemblyInformationReadsTheAssemblyAttributesAndItsFolder()
        {
            var info = new AssemblyInformation(typeof(HelperTests).Assembly);

            Assert.Equal("BRIDEDEX.Tests", info.Title);
            Assert.Equal("1.0.0.0", info.Version);
            Assert.Equal("Tests of the CMS core and its plug-in", info.Description);
            Assert.Equal("BRIDEDEX.Tests", info.Product);
            Assert.Equal("BRIDEDEX.Tests", info.Company);
            Assert.Equal("Copyright BRIDEDEX", info.Copyright);
            // Without a trademark the file name stands in.
            Assert.Equal("BRIDEDEX.Tests", info.Trademark);
            Assert.True(info.ApplicationFileExists("BRIDEDEX.Tests.dll"));
            info.WriteApplicationTextFile("info.txt", "zażółć");
            Assert.Equal("zażółć", File.ReadAllText(info.GetApplicationFilePath("info.txt")));
            Assert.Equal("", new AssemblyInformation(null).Title);
        }

        [Fact]
        public void TextAndNumberHelpers()
        {
            // Subtractive forms are expected: 14 is XIV, 40 is XL and 1994 is MCMXCIV.
            Assert.Equal("XIV,XL,MCMXCIV", string.Join(",", new[] { 14, 40, 1994 }.Select(x => x.ArabicToRoman())));
            // The flag picks the case, as 3 with true gives c; past Z the results grow to two
            // letters, with 27 giving ZB.
            Assert.Equal("A,c,Y,Z,ZB", string.Join(",", 1.ConvertDecString(false), 3.ConvertDecString(true), 24.ConvertDecString(false),
                25.ConvertDecString(false), 27.ConvertDecString(false)));
            Assert.True(new[] { 5, 6, 7 }.IsConsecutiveNumbers());
            Assert.False(new[] { 5, 7 }.AsEnumerable().IsConsecutiveNumbers());
            Assert.Equal("Zazolc gesla jazn", "Zażółć gęślą jaźń".RemovePolishChars());
            Assert.Equal("a&#160;b &#8211; &#169;", " a&nbsp;b &ndash; &copy; ".ReplaceHtmlCharacterExtended());
            // Each single-letter word is tied to the next word by a non-breaking space, so it
            // never ends a line.
            Assert.Equal("Kot a&#160;i&#160;w&#160;domu", "Kot a i w domu".RemoveHtmlOrphansAndWidows());
            Assert.Equal("Hello  ", "Hello World WORLD".RemoveEx("World"));
            Assert.Matches("^[0-9A-F]{8}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{12}$", "".GenerateId());
            Assert.Equal(Guid.Empty, "no guid".ToGuid());
            Assert.Equal(12, "12".ToInt());
            Assert.Equal(0, "x".ToInt());
            // The conversions fall back instead of throwing: a non-number gives 0, a negative
            // number gives 0u, and only a true text counts as true.
            Assert.Equal(0u, (-1).ToUint());
            Assert.True("True".ToBool());
            Assert.False("yes".ToBool());
            Assert.Equal(Month.March, "march".GetEnumByValue<Month>());
            string file = Path.GetTempFileName();
            Assert.True(file.FileExists());
            Assert.True(file.FileDelete());
            Assert.False(file.FileExists());
        }

        [Fact]
        public void DateHelpers()
        {
            // The day is written with the genitive month name, so 5 March gives marca, not marzec.
            Assert.Equal("dnia 5 marca 2013 r.", new DateTime(2013, 3, 5).GetDateName());
            Assert.Equal(1, DateTimeExtensions.QuarterOfDate(new DateTime(2013, 3, 31, 10, 0, 0)));
            Assert.Equal("I - III", DateTimeExtensions.QuartersOfDates(new DateTime(2013, 3, 31, 10, 0, 0), new DateTime(2013, 8, 1)));
            Assert.Equal("III - VII", DateTimeExtensions.MonthsOfDates(new DateTime(2013, 3, 5), new DateTime(2013, 7, 1)));
            Assert.Equal("marzec - lipiec", DateTimeExtensions.PolishMonthsOfDates(new DateTime(2013, 3, 5), new DateTime(2013, 7, 1)));
            Assert.Equal("października", DateTimeExtensions.GetPolishMonthGenitiveName(10));
            // The month comes before the year; February 2000 ends on the 29th because 2000 is a
            // leap year.
            Assert.Equal(new DateTime(2000, 2, 29), DateTimeExtensions.GetEndOfMonth(2, 2000));
            Assert.True(new DateTime(2013, 3, 5).IsBetween(new DateTime(2013, 3, 1), new DateTime(2013, 3, 5)));
            Assert.True(new DateTime(2013, 3, 5).IsBetween2(DateTime.MinValue, DateTime.MaxValue));
            Assert.Equal("2013-03-05 09:07", new DateTime(2013, 3, 5, 9, 7, 0).ToShortDateTimeStringPL());
        }

        [Fact]
        public void XmlHelpers()
        {
            XElement xml = XElement.Parse("<root xmlns=\"urn:a\"><old x=\"1\">text <b>bold</b></old><empty /></root>");

            XElement plain = xml.RemoveNamespace("urn:a");
            Assert.Equal("", plain.Name.NamespaceName);
            plain.RenameElements("old", "new");
            Assert.Equal("text <b>bold</b>", plain.Element("new").InnerXml());
            // The default is returned both for an element with no text and for a missing one, so
            // Value also works on null.
            Assert.Equal("default", plain.Element("empty").Value("default"));
            Assert.Equal("default", plain.Element("missing").Value("default"));
            Assert.Equal("1", plain.Element("new").Attribute("x").Value("default"));
            // The clone is deep: removing its attribute leaves the source's attribute in place.
            XElement clone = plain.Clone();
            clone.Element("new").RemoveAttribute("x");
            Assert.NotNull(plain.Element("new").Attribute("x"));
            Assert.Equal(plain.ToString(), plain.ToByteArray().ToXElement().ToString());
            Assert.Equal("text bold", XElement.Parse("<r><a>text bold</a></r>").ToDataSet().Tables["r"].Rows[0]["a"]);
            XElement bold = plain.Element("new").Element("b");
            // GetParent counts the element itself when its own name is listed, and otherwise
            // climbs, as b reaches root.
            Assert.Same(bold, bold.GetParent("root", "b"));
            Assert.Same(plain, bold.GetParent("root"));
        }
    }
}
