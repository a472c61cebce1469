// Stand-in for the HTML-Help viewer control (namespace HtmlHelpControl), written from its caller (src/HelpContent):
// there is no compiled-help (.chm) viewer under Mono. OpenHelpFile shows the plain HTML page that ships in place of
// the .chm (same path and name, extension .html or .htm) as text in a read-only RichTextBox: headings, paragraphs,
// list items and line breaks become lines, the other tags are dropped and entities decoded.
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace HtmlHelpControl
{
    public class HtmlHelpContent : UserControl
    {
        readonly RichTextBox text = new RichTextBox();

        public HtmlHelpContent()
        {
            text.Dock = DockStyle.Fill;
            text.ReadOnly = true;
            text.BackColor = Color.White;
            text.BorderStyle = BorderStyle.None;
            text.DetectUrls = false;
            Controls.Add(text);
        }

        /// <summary>The page shown last, or null.</summary>
        public string FileName { get; private set; }

        /// <summary>Shows the help file; a .chm name is read from the page beside it with the same name.</summary>
        public void OpenHelpFile(string fileName)
        {
            string path = fileName.Replace('\\', Path.DirectorySeparatorChar);
            string found = null;
            foreach (string candidate in new string[] { path, Path.ChangeExtension(path, ".html"), Path.ChangeExtension(path, ".htm") })
            {
                if (!candidate.EndsWith(".chm", StringComparison.OrdinalIgnoreCase) && File.Exists(candidate))
                {
                    found = candidate;
                    break;
                }
            }
            if (found == null)
            {
                FileName = null;
                text.Text = "帮助文件不存在: " + path;
                return;
            }
            FileName = found;
            text.Text = ToText(File.ReadAllText(found, Encoding.UTF8));
        }

        static string ToText(string html)
        {
            Match body = Regex.Match(html, @"<body[^>]*>(.*)</body>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            string s = body.Success ? body.Groups[1].Value : html;
            s = Regex.Replace(s, @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\s+", " ");
            s = Regex.Replace(s, @"<li[^>]*>", "\n  - ", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<(br|/p|/h[1-6]|/ul|/ol|/div|/tr)[^>]*>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<(h[1-6]|p|ul|ol|div|table)[^>]*>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<[^>]+>", "");
            s = WebUtility.HtmlDecode(s);
            s = Regex.Replace(s, @"[ \t]*\n[ \t]*", "\n");
            s = Regex.Replace(s, @"\n{3,}", "\n\n");
            return s.Trim().Replace("\n", Environment.NewLine);
        }
    }
}
