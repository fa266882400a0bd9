/*
 * Two sequential-layout structs: MSG holds a handle, message, wParam, lParam, time and a POINT,
 * and POINT holds x and y, in declaration order.
 */
using System;

namespace PeldaLin.IEDP.FPManagement
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	public struct MSG
	{
		private IntPtr hwnd;
		private uint message;
		private uint wParam;
		private int lParam;
		private uint time;
		private POINT pt;
	}

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	public struct POINT
	{
		private int x;
		private int y;
	}
}
