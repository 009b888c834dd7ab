using System.Windows.Forms;
using Utilities;

namespace EvaSearch
{
	public partial class EvaForm : Form
	{
		public string ID { get; private set; }
		public EvaForm(ExWebClient client, string id) { ID = id; }
		public void Show(bool flag, string name) { }
		public void FormClose() { Close(); }
	}
}
