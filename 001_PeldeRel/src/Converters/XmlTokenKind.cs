/*
 * Internal enum of token categories, stored as short. Members take 0 upward in declaration order,
 * so Open is 0 and EOF is 18.
 */
namespace PeldeRel.Converters
{
    enum XmlTokenKind : short
    {
        Open,
        Close,
        SelfClose,
        OpenClose,
        ElementName,
        ElementWhitespace,
        AttributeName,
        Equals,
        AttributeValue,
        CommentBegin,
        CommentText,
        CommentEnd,
        Entity,
        OpenProcessingInstruction,
        CloseProcessingInstruction,
        CDataBegin,
        CDataEnd,
        TextContent,
        EOF,
    }
}
