/*
 * Internal modes are numbered 0 to 7. InsideComment is 0, so it is the default value.
 */
namespace PeldeRel.Converters
{
    enum XmlTokenizerMode
    {
        InsideComment,
        InsideProcessingInstruction,
        AfterOpen,
        AfterAttributeName,
        AfterAttributeEquals,
        InsideElement,
        OutsideElement,
        InsideCData,
    }
}
