/*
 * Runs OrganizationalChart.ImportVoucherDetails under the ASP.NET pipeline so it receives a
 * populated FileUpload. Import creates the application host once in its own AppDomain rooted at a
 * 'site' folder, then Run executes inside that domain: it installs a PostRequest carrying a
 * hand-built multipart body as HttpContext.Current and processes an ImportPage. The page adds the
 * upload control in OnInit so the posted file binds to it, and calls the import in OnLoad. The
 * table and error text come back through the page's public fields.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Mibera.WorkFlow.BLL.OrganizationalCharts;

namespace Mibera.Workflow.Tests
{
    // Posts a file (multipart/form-data) to a page run in-process by Mono's System.Web; the
    // page hands its FileUpload to OrganizationalChart.ImportVoucherDetails.
    public class UploadHost : MarshalByRefObject
    {
        /// <summary>
        /// Cached proxy; only the first call copies assemblies and creates the domain.
        /// </summary>
        private static UploadHost oHost;

        public static DataTable Import(string sFile, byte[] oContent, out string sError)
        {
            if (oHost == null)
            {
                string sDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site");
                // The host loads types from the site's bin folder, so every DLL beside the test
                // assembly is copied there, overwriting older copies.
                foreach (string s in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                    File.Copy(s, Path.Combine(Directory.CreateDirectory(Path.Combine(sDir, "bin")).FullName, Path.GetFileName(s)), true);
                oHost = (UploadHost)ApplicationHost.CreateApplicationHost(typeof(UploadHost), "/", sDir);
            }
            return oHost.Run(sFile, oContent, out sError);
        }

        public DataTable Run(string sFile, byte[] oContent, out string sError)
        {
            ImportPage oPage = new ImportPage { sPath = Path.Combine(HttpRuntime.AppDomainAppPath, "up-" + sFile) };
            HttpContext.Current = new HttpContext(new PostRequest(sFile, oContent));
            ((IHttpHandler)oPage).ProcessRequest(HttpContext.Current);
            sError = oPage.sError;
            return oPage.dt;
        }
    }

    public class PostRequest : SimpleWorkerRequest
    {
        private readonly byte[] oBody;

        public PostRequest(string sFile, byte[] oContent) : base("Import.aspx", "", TextWriter.Null)
        {
            // Two parts delimited by boundary B: an empty __VIEWSTATE field, which makes the page
            // treat the request as a postback, and a file field named fu to match the FileUpload
            // ID. The raw file bytes are spliced in unencoded between the ASCII headers and the
            // closing boundary.
            oBody = Encoding.ASCII.GetBytes("--B\r\nContent-Disposition: form-data; name=\"__VIEWSTATE\"\r\n\r\n\r\n--B\r\nContent-Disposition: " +
                "form-data; name=\"fu\"; filename=\"" + sFile + "\"\r\n\r\n").Concat(oContent).Concat(Encoding.ASCII.GetBytes("\r\n--B--\r\n")).ToArray();
        }

        public override string GetHttpVerbName() => "POST";
        public override byte[] GetPreloadedEntityBody() => oBody;
        public override bool IsEntireEntityBodyIsPreloaded() => true;

        /// <summary>
        /// The content length is taken from the assembled body, so the two stay in step.
        /// </summary>
        public override string GetKnownRequestHeader(int index) => index == HeaderContentType ? "multipart/form-data; boundary=B" :
            index == HeaderContentLength ? oBody.Length.ToString() : base.GetKnownRequestHeader(index);
    }

    public class ImportPage : Page
    {
        public string sPath, sError;
        public DataTable dt;
        private readonly FileUpload fu = new FileUpload { ID = "fu" };

        protected override void OnInit(EventArgs e)
        {
            HtmlForm oForm = new HtmlForm();
            oForm.Controls.Add(fu);
            Controls.Add(oForm);
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            dt = new OrganizationalChart().ImportVoucherDetails(sPath, out sError, fu);
            base.OnLoad(e);
        }
    }
}
