/*
 * Loads message definitions from MsgList.XML in the application's base directory into a static
 * array, then shows a Windows message box for a numeric code, with the title, icon and buttons
 * chosen from that message's type. ReadMsgList must run before Show, because GetMessage reads
 * msgList directly. For each CODE node, the loader runs XPath queries to fetch that message's
 * TEXT, CODEVISIBLE and TYPE children. Show fills any placeholders in the text from its parameters
 * and returns the user's answer.
 */
using System;
using System.Xml.XPath;
using System.IO;
using System.Windows.Forms;

namespace PeldaLin.IEDP.MsgService
{
	/// <summary>
	/// 消息框显示
	/// </summary>
	public sealed class MessageDialog
	{
		private MessageDialog(){}
		
		#region "XML路径查询"
		/// <summary>
		/// Gathers the string value of every selected node, placed by its 1-based CurrentPosition.
		/// An expression that matches nothing gives an empty array.
		/// </summary>
		static string[] XPathQuery( XPathNavigator navigator , string xPathExpr ) 
		{           
			XPathNodeIterator iterator = navigator.Select( xPathExpr ) ;
			string[] nodes = new string[ iterator.Count ] ;

			while ( iterator.MoveNext() ) 
			{
				nodes[iterator.CurrentPosition -1 ] = iterator.Current.Value ;
			}

			return nodes;
		}
		#endregion

		/// <summary>
		/// Holds one entry per CODE node, in document order, and stays null until ReadMsgList runs.
		/// </summary>
		static MessageStruct[] msgList = null ;//消息列表

		#region "读取消息列表"
		/// <summary>
		/// 读取消息列表
		/// </summary>
		public static bool ReadMsgList()
		{
			XPathDocument doc ;
			try
			{
				// Any load failure, such as a missing file or malformed XML, is reported to the
				// user and returns false, leaving msgList unchanged.
				doc = new XPathDocument(  Path.Combine( AppDomain.CurrentDomain.BaseDirectory , "MsgList.XML" ) );
			}
			catch
			{
				MessageBox.Show( "加载MsgList.XML失败，您可能需要重新安装系统！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error );
				return false ;
			}

			XPathNavigator navigator = doc.CreateNavigator() ;
			try
			{
				string[] codes = XPathQuery( navigator , "MESSAGELIST/MESSAGE/CODE" );
				msgList = new MessageStruct[codes.Length] ;
				int i = 0 ;
				string[] text, strCodeVisible ;
				string[] strTypes ;
				string typeName ;
				foreach( string code in codes )
				{
					// A non-integer code throws, and the catch below turns the whole load into
					// false; msgList may then already be replaced and only partly filled.
					msgList[i].code = int.Parse( code.Trim() ) ;

					// Only the first matching TEXT is kept, so entries with a duplicate code all
					// get the first entry's text.
					text = XPathQuery( navigator , "MESSAGELIST/MESSAGE[CODE='" + code + "']/TEXT" );
					if ( text.Length > 0 )
						msgList[i].text = text[0] ;

					//是否显示编码
					strCodeVisible = XPathQuery( navigator , "MESSAGELIST/MESSAGE[CODE='" + code + "']/CODEVISIBLE" );
					if ( strCodeVisible.Length > 0 )
					{
						// Only a leading '0' hides the code, and any other first character shows
						// it. A missing element keeps the default false, and an empty value throws
						// and fails the load.
						if ( strCodeVisible[0].Trim()[0]=='0' )
							msgList[i].codeVisible = false ;
						else
							msgList[i].codeVisible = true ;
					}

					//消息类型
					strTypes = XPathQuery( navigator , "MESSAGELIST/MESSAGE[CODE='" + code + "']/TYPE" );
					// These defaults (Information with the generic label) stay in place when TYPE
					// is missing or has an unlisted first character.
					typeName = "消息代码" ;
					msgList[i].type = MessageType.Information ;
					if ( strTypes.Length > 0 )
					{
						switch ( strTypes[0].Trim()[0] )
						{
							case '1':
								msgList[i].type = MessageType.Error ;
								typeName = "错误代码" ;
								break ;
							case '2':
								msgList[i].type = MessageType.Information ;
								break ;
							case '3':
								msgList[i].type = MessageType.Warning ;
								break ;
							case '4':
								msgList[i].type = MessageType.Question ;
								break ;
						}
					}

					// For example, code 105 with type 1 and text "X" becomes the error-code label,
					// then "[105]", a newline and "X".
					if ( msgList[i].codeVisible )
						msgList[i].text = typeName + "：[" + msgList[i].code.ToString() + "]\n" + msgList[i].text ;

					i++ ;
				}

			}
			catch
			{
				MessageBox.Show( "MsgList.XML格式不正确，您可能需要重新安装系统！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error );
				return false ;
			}


			return true ;
		}
		#endregion

		#region "获取键值"
		/// <summary>
		/// Searches linearly and returns the first entry with a matching code. With no match it
		/// returns code 0, which Show reports as unknown, so a message defined with code 0 can
		/// never be shown.
		/// </summary>
		private static MessageStruct GetMessage( int code )
		{
			MessageStruct msg = new MessageStruct() ;
			msg.text = null ;
			msg.code = 0 ;
			for( int i = 0 ; i < msgList.GetLength( 0 ) ; i++ )
			{
				if ( msgList[i].code == code )
				{
					msg = msgList[i] ;
					break ;
				}
			}

			return msg ;
		}
		#endregion

		#region "显示"
		/// <summary>
		/// 显示消息框
		/// </summary>
		/// <param name="msgCode">消息代码</param>
		/// <param name="parameters">消息参数</param>
		public static DialogResult Show( int msgCode , params object[] parameters )
		{
			DialogResult ret = DialogResult.None ;
			string strTitle = "" ;
			MessageBoxIcon icon = MessageBoxIcon.Error ;
			MessageBoxButtons buttons = MessageBoxButtons.OK ;

			MessageStruct msgStruct = GetMessage( msgCode ) ;
			if ( msgStruct.code == 0 )
			{
				MessageBox.Show( "错误代码 [" + msgCode.ToString() + "] 不存在！" , "产品开发时发生的错误" , MessageBoxButtons.OK , MessageBoxIcon.Error );
				return ret ;
			}

			//图标
			switch( msgStruct.type )
			{
				case MessageType.Error :
					strTitle = "错误信息" ;
					icon = MessageBoxIcon.Error ;
					break ;
				case MessageType.Warning :
					strTitle = "警告信息" ;
					icon = MessageBoxIcon.Warning ;
					break ;
				case MessageType.Information :
					strTitle = "提示信息" ;
					icon = MessageBoxIcon.Information ;
					break ;
				case MessageType.Question :
					strTitle = "提示信息" ;
					icon = MessageBoxIcon.Question ;
					buttons = MessageBoxButtons.YesNo ;
					break ;
			}

			// The text is used as a composite format string, so placeholders such as {0} need
			// enough arguments. Too few arguments throws, and the error shown instead includes the
			// code and the exception details.
			if ( parameters.Length > 0 )
			{
				try
				{
					msgStruct.text = string.Format( msgStruct.text , parameters ) ;
				}
				catch( Exception ex )
				{
					return MessageBox.Show( "解析错误信息时发生错误，该错误信息需要的参数个数不正确，Message Code: " + msgStruct.code + "\n\n" + ex.ToString() , "错误" , MessageBoxButtons.OK , MessageBoxIcon.Error );
				}
			}

			// Question messages return Yes or No, and all other types return OK.
			return MessageBox.Show( msgStruct.text , strTitle , buttons , icon );
		}
		#endregion
	}
}
