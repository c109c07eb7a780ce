namespace EvriRen.Modules.LanraVexNews.Tokens
{
    /// <summary>Names of template parts.</summary>
    public static class Token
    {
        public static class News
        {
            /// <summary>
            /// The related-articles template: [Header]Items[Header] ... [Footer]Items[Footer], and the item part
            /// from [DetailPart]Items[DetailPart] (the caller skips 21 characters after the header and footer markers and
            /// 30 after the item marker, which is 29 long: the item part starts one character, a line break, after it).
            /// </summary>
            public static class RelatedArticle
            {
                public const string Header = "Header";
                public const string Detail = "DetailPart";
                public const string Footer = "Footer";
                public const string Token = "Items";
            }
        }
    }
}
