namespace PeldaLin.IEDP.MsgService
{
	#region "枚举"
	/// <summary>
	/// 消息类型
	/// </summary>
	public enum MessageType 
	{
		/// <summary>
		/// 错误
		/// </summary>
		Error ,
		/// <summary>
		/// 警告
		/// </summary>
		Warning , 
		/// <summary>
		/// 信息
		/// </summary>
		Information ,
		/// <summary>
		/// 询问
		/// </summary>
		Question 
	}
	#endregion

	/// <summary>
	/// 消息结构
	/// </summary>
	public struct MessageStruct
	{
		/// <summary>
		/// 错误代码
		/// </summary>
		public int code ;
		/// <summary>
		/// 错误类型
		/// </summary>
		public MessageType type ;
		/// <summary>
		/// 错误文本
		/// </summary>
		public string text ;
		/// <summary>
		/// 是否显示编码
		/// </summary>
		public bool codeVisible ;
	}
}
