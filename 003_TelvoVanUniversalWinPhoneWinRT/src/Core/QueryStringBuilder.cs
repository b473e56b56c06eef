/*
 * Collects name/value pairs in insertion order and renders them as a URL query string without a
 * leading '?'. Each name and value is URL-encoded separately, and pairs are joined with '&'.
 */
using System.Collections.Generic;
using System.Net;
using TelvoVan.Universal.WinPhone.WinRT.Models;

namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    internal class QueryStringBuilder
    {
        #region Fields

        private readonly List<QueryStringArgument> _arguments = new List<QueryStringArgument>();

        #endregion Fields

        #region Overrides

        public override string ToString()
        {
            // prefix starts empty, so only the pairs after the first get '&'. For example, (a,1)
            // and (b,"x y") give a=1&b=x+y. An empty list gives an empty string.
            string prefix = ""; var stringBuilder = new System.Text.StringBuilder();

            foreach (var argument in _arguments)
            {
                stringBuilder.Append(prefix);
                stringBuilder.Append(string.Format("{0}={1}",
                  WebUtility.UrlEncode(argument.Name),
                  WebUtility.UrlEncode(argument.Value)));

                prefix = "&";
            }

            return stringBuilder.ToString();
        }

        #endregion Overrides

        #region Methods

        /// <summary>
        /// Duplicate names are kept and emitted in the order they were added.
        /// </summary>
        internal void AddArgument(string name, string value)
        {
            _arguments.Add(new QueryStringArgument()
            {
                Name = name ,
                Value = value
            });
        }

        #endregion Methods
    }
}
