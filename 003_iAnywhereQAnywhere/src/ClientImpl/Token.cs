/*
 * Holds one token as a type paired with its string value, both set once in the constructor and
 * then only readable.
 */
namespace iAnywhere.QAnywhere.ClientImpl
{
    class Token
    {
        private TokenTypeEnum _id;
        private string _value;

        /// <summary>
        /// Neither argument is checked, so a null value is stored and returned unchanged.
        /// </summary>
        public Token(TokenTypeEnum id, string val)
        {
            _id = id;
            _value = val;
        }

        public TokenTypeEnum Id
        {
            get
            {
                return _id;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
        }
    }
}
