namespace EvriRen.Modules.LanraVexNews.Library.Core
{
    /// <summary>A conditional block of a template: Token ([IF:field=value]) ... EndToken.</summary>
    public class ExpressionInfo
    {
        /// <summary>The opening token as written, e.g. [IF:LINKTARGET=_blank].</summary>
        public string Token { get; set; }

        public string EndToken { get; set; }

        /// <summary>The operator between field and value; "" when the token has none.</summary>
        public string Operator { get; set; }

        public string Value { get; set; }
    }
}
