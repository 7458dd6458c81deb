/*
 * Two-value result code where OK signals success and ERR signals failure.
 */
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using System.Windows;
using System.Windows.Forms;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{	
	public enum eRET_DOWNLOADRECPROPERTY
	{
		OK,		// OK
		ERR		// 失敗
	}
	
}
