/*
 * Pairs the text of one line with a flag telling whether that line opens a new section.
 */
namespace EDSParser.Parser {

    internal class LineContent {
        public bool isNewSection;
        public string lineContent;

        public LineContent(bool isNewSection, string lineContent) {
            this.isNewSection = isNewSection;
            this.lineContent = lineContent;
        }
    }
}
