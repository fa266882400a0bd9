/*
 * Draws an invoice preview onto a caller-supplied Graphics surface from XML strings: one method
 * places text items, the other draws straight black lines. Both parse their XML, read coordinates
 * as numbers, scale X by xRate and Y by yRate to fit the target surface, then draw. The methods
 * share no state and can be called in either order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Xml;
namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 发票预览
    /// </summary>
    public class FPPreview
    {
        /// <summary>
        /// 发票头
        /// </summary>
        public static string invoiceHeadText = "辽 宁 省 地 方 税 务 统 一 发 票";

        /// <summary>
        /// 画文本信息
        /// </summary>
        /// <param name="graphics">笔刷信息</param>
        /// <param name="xmlDYNR">打印内容</param>
        /// <param name="xmlDYGS">打印格式</param>
        /// <param name="xRate">X坐标系数</param>
        /// <param name="yRate">Y坐标系数</param>
        public static void DrawText(System.Drawing.Graphics graphics, string xmlDYNR, string xmlDYGS, Single xRate, Single yRate)
        {
            System.Xml.XmlDocument xmlDocumentNR = new XmlDocument();
            System.Xml.XmlDocument xmlDocumentGS = new XmlDocument();
            xmlDocumentNR.LoadXml(xmlDYNR);
            xmlDocumentGS.LoadXml(xmlDYGS);

            // Content values are collected in document order, so the i-th DYNRXM text is later
            // drawn with the i-th DYGSXM format; the two lists are matched only by position.
            System.Xml.XmlNodeList xmlnodeListNR = xmlDocumentNR.SelectNodes("DYNR/DYNRXM");
            string[] drawTextNR = new string[xmlnodeListNR.Count];
            int count = 0;
            foreach (System.Xml.XmlNode n in xmlnodeListNR)
            {
                drawTextNR[count] = n.InnerText;
                count++;
            }

            xmlnodeListNR = xmlDocumentGS.SelectNodes("DYGS/DYGSXM");
            string[] txtX = new string[xmlnodeListNR.Count];
            string[] txtY = new string[xmlnodeListNR.Count];
            string[] txtZT = new string[xmlnodeListNR.Count];
            string[] txtZH = new string[xmlnodeListNR.Count];

            count = 0;
            // Every format node must carry X, Y, DYZT and DYZH attributes; a missing one gives a
            // null attribute, and reading Value then throws.
            foreach (System.Xml.XmlNode node in xmlnodeListNR)
            {
                txtX[count] = node.Attributes["X"].Value;
                txtY[count] = node.Attributes["Y"].Value;
                txtZT[count] = node.Attributes["DYZT"].Value;
                txtZH[count] = node.Attributes["DYZH"].Value;
                count++;
            }

            // Drawing runs over the format entries, so each format needs a content entry at the
            // same index.
            for (int i = 0; i < xmlnodeListNR.Count; i++)
            {
                // Coordinates are scaled separately per axis, e.g. X="100" with xRate 0.5 draws at
                // x = 50; string parsing follows the current culture.
                float x = Convert.ToSingle(txtX[i]) * xRate;
                float y = Convert.ToSingle(txtY[i]) * yRate;
                // DYZT gives the font family name and DYZH the font size in points.
                graphics.DrawString(drawTextNR[i], new Font(txtZT[i], Convert.ToSingle(txtZH[i])), Brushes.Black, x, y);
            }
        }

        /// <summary>
        /// 画线
        /// </summary>
        /// <param name="graphics">笔刷信息</param>
        /// <param name="linePointString">打印格式</param>
        /// <param name="xRate">X坐标系数</param>
        /// <param name="yRate">Y坐标系数</param>
        public static void DrawLine(Graphics graphics, string linePointString, Single xRate, Single yRate)
        {
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.LoadXml(linePointString);
            System.Xml.XmlNodeList linePointList = xmlDoc.SelectNodes("PointSet/Point");
            Point[] startPoint = new Point[linePointList.Count];
            Point[] endPoint = new Point[linePointList.Count];
            int[] lineWidth = new int[linePointList.Count];
            int i = 0;
            foreach (System.Xml.XmlNode node in linePointList)
            {
                // Scaled values are rounded to whole pixels; Convert.ToInt32 rounds halves to
                // even, so startX="25" with xRate 0.5 gives 12.5, which becomes 12.
                int x = Convert.ToInt32(Convert.ToSingle(node.Attributes["startX"].Value) * xRate);
                int y = Convert.ToInt32(Convert.ToSingle(node.Attributes["startY"].Value) * yRate);
                startPoint[i] = new Point(x, y);

                x = Convert.ToInt32(Convert.ToSingle(node.Attributes["endX"].Value) * xRate);
                y = Convert.ToInt32(Convert.ToSingle(node.Attributes["endY"].Value) * yRate);
                endPoint[i] = new Point(x, y);
                i++;
            }
            for (int j = 0; j < linePointList.Count; j++)
            {
                // Every line uses the 1-pixel black pen, whatever width the XML describes.
                graphics.DrawLine(Pens.Black, startPoint[j], endPoint[j]);
            }
        }
    }
}
