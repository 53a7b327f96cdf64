using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace drarara.lib
{
    /// <summary>
    /// Fetches pages for the monitors. A failed fetch throws; the callers treat that as an empty
    /// page.
    /// </summary>
    public class GetRemoteObj
    {
        /// <summary>
        /// The text is decoded by the charset of the Content-Type header, else of the page's meta
        /// tag, else as UTF-8.
        /// </summary>
        public string GetRemoteHtmlCode(string url)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
            using (MemoryStream ms = new MemoryStream())
            {
                res.GetResponseStream().CopyTo(ms);
                byte[] data = ms.ToArray();
                string charset_re = "charset\\s*=\\s*[\"']?(?<cs>[\\w-]+)";
                Match m = Regex.Match(res.ContentType ?? "", charset_re, RegexOptions.IgnoreCase);
                if (!m.Success)
                {
                    m = Regex.Match(Encoding.ASCII.GetString(data), "<meta[^>]+" + charset_re, RegexOptions.IgnoreCase);
                }
                Encoding enc = Encoding.UTF8;
                if (m.Success)
                {
                    try
                    {
                        enc = Encoding.GetEncoding(m.Groups["cs"].Value);
                    }
                    catch (System.ArgumentException)
                    {
                    }
                }
                return enc.GetString(data);
            }
        }

        /// <summary>
        /// The trimmed text of the page's title, "" when it has none.
        /// </summary>
        public string t2_get_title(string html)
        {
            Match m = Regex.Match(html, "<title[^>]*>(?<t>[\\s\\S]*?)</title>", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups["t"].Value.Trim() : "";
        }
    }
}
