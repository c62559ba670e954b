/*
 * Stores named settings in an XML file whose path is the given name plus ".IMGD". Under a root
 * CONFIG element, each key has one Config element with a Key attribute, Value text and a Type of
 * "string" or "byte[]". Callers construct with the name, call Open to load or create the file,
 * read and write entries, then call Close. Close writes the document back only if an entry was
 * added, changed or removed since the last save. The finalizer also calls Close and swallows its
 * errors, so pending changes can still be written when the object is collected.
 */
using System;
using System.Xml;
using System.IO;
//Des:配置文件类
namespace com.obvolor.EPCF.IMGD.Data
{
	public class CConfig
	{
		string m_strName;
		string m_strFilePath;
		XmlDocument m_clsXD = null;
		/// <summary>
		/// Set by each successful SetProperty and RemoveProperty, and cleared by Close after
		/// saving.
		/// </summary>
		bool m_bHaveChanged = false;
		/// <summary>
		/// This is the directory that Open creates when missing and that Delete looks in.
		/// </summary>
		string m_strPurePath = ".";	//只有文件名时为当前目录
		//***********************************************
		//Name:CConfig
		//Function:构造函数
		//Input:配置文件名
		//Output:无
		//Notice:无
		//***********************************************
		public CConfig(string strName)
		{

			// The name is trimmed, e.g. " dir\IMGD " gives the file dir\IMGD.IMGD and the
			// directory dir. A name with no separator leaves the directory as ".", and a null name
			// throws here.
			m_strName = strName.Trim();
			m_strFilePath = m_strName+".IMGD";
			int idx = m_strFilePath.LastIndexOf(Path.DirectorySeparatorChar);
			if(idx!=-1)
			{
				m_strPurePath = m_strFilePath.Substring(0,idx);
			}
		}

		public string FilePathName
		{
			set
			{
                // Replaces the constructor's path and resolves the directory through the full
                // path, so a relative value is taken against the current directory.
                m_strFilePath = value + ".IMGD";
                m_strPurePath = Path.GetDirectoryName(Path.GetFullPath(m_strFilePath));
			}
		}
        //************************************************
        //Name:~CConfig
        //Function:析构函数
        //Input:无
        //Output;无
        //Notice:无
        //************************************************
        ~CConfig()
        {
            try
            {
                Close();
            }
            catch
            {
                //析构时保存失败，不能再抛出异常
            }
        }
        //************************************************
        //Name:Open
        //Function:打开文件
        //Input:无
        //Output:无
        //Notice:无
        //************************************************
        public void Open()
        {
            // A missing file is created at once with an empty CONFIG root and saved, so it exists
            // on disk even if nothing is ever set. An existing but malformed file makes Load throw
            // to the caller.
            try
            {
                //如果文件不存在，则建立一个文件
                if (!File.Exists(m_strFilePath))
                {
                    //先建立目录
                    if (!Directory.Exists(m_strPurePath))
                    {
                        Directory.CreateDirectory(m_strPurePath);
                    }
                    //然后建立文件
                    m_clsXD = new XmlDocument();
                    m_clsXD.LoadXml("<CONFIG></CONFIG>");
                    m_clsXD.Save(m_strFilePath);
                }
                else
                {
                    //直接打开文件
                    m_clsXD = new XmlDocument();
                    m_clsXD.Load(m_strFilePath);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

		internal void Delete(string strName)
		{
			string strFileName="";
			strFileName=strName+".IMGD";
            // Looks in this object's directory rather than using m_strFilePath, so the name may
            // differ from the open file. The in-memory document and any pending changes are
            // untouched.
            if (File.Exists(m_strPurePath + "\\" + strFileName))
            {
                File.Delete(m_strPurePath + "\\" + strFileName);
            }
		}

        //************************************************
        //Name:Close
        //Function:关闭文件
        //Input:无
        //Output:无
        //Notice:无
        //************************************************
        public void Close()
        {
            // Saving clears the flag, so repeated Close calls write at most once per batch of
            // changes. Without pending changes, an unopened object closes without error.
            try
            {
                //如果已经做过更改，则关闭保存之前修改的信息
                if (m_bHaveChanged)
                {
                    if (m_clsXD == null)
                    {
                        throw new Exception("文件未打开异常");
                    }
                    m_clsXD.Save(m_strFilePath);
                    m_bHaveChanged = false;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        //************************************************
        //Name:GetProperty
        //Function:获取参数
        //Input:strName 要获取的参数名
        //Output:strValue 参数值
        //Notice:
        //************************************************
        public string GetProperty(string strName)
        {
            try
            {

                if (m_clsXD == null)
                {
                    throw new Exception("文件未打开异常");
                }
                // The key goes directly between quotes in the XPath, and the first matching Config
                // anywhere in the document is used.
                string strSql = "//Config[@Key='" + strName + "']";
                XmlNode xn = m_clsXD.SelectSingleNode(strSql);
                if (xn == null)
                {

                    throw new Exception("不存在的信息项");

                }
                return xn["Value"].InnerText;
            }
            catch
            {
                //如果ingore错误的话。那么看看是不是有该值，有则清除，无则跳过	
                if (HaveProPerty(strName))
                {
                    RemoveProperty(strName);
                }
                return "";
            }
        }
        //*************************************************
        //Name:HaveProPerty
        //Function:判断GetProperty前是否有这个东西
        //Input:strName 信息项名
        //Output:true ，false
        //Notice:
        //*************************************************
        public bool HaveProPerty(string strName)
        {
            // Answers false instead of throwing when no document is open.
            try
            {
                if (m_clsXD == null)
                {
                    throw new Exception("文件未打开异常");
                }
                string strSql = "//Config[@Key='" + strName + "']";
                XmlNode xn = m_clsXD.SelectSingleNode(strSql);
                if (xn == null)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        //************************************************
        //Name:GetProperty
        //Function:获取二进制型参数
        //Input:strName 要获得的参数名
        //Output:arrBytValue 如果这个不知道的话则返回null
        //Notice:
        //************************************************
        public void GetProperty(string strName, out byte[] arrBytValue)
        {
            try
            {

                if (m_clsXD == null)
                {
                    throw new Exception("文件未打开异常");
                }
                string strSql = "//Config[@Key='" + strName + "']";
                XmlNode xn = m_clsXD.SelectSingleNode(strSql);
                if (xn == null)
                {

                    throw new Exception("不存在的信息项");

                }
                // Bytes are stored as decimal numbers each followed by an apostrophe. For example,
                // "1'20'255'" splits into four parts, the last one empty, giving the three bytes
                // 1, 20 and 255. A stored "" yields an empty array. A missing entry, a non-number
                // or a value over 255 ends in Exception("Error").
                string strValue = xn["Value"].InnerText;
                string[] arrString = strValue.Split('\'');
                byte[] arrBytRet = new byte[arrString.Length - 1];
                for (int i = 0; i < (arrString.Length - 1); i++)
                {
                    arrBytRet[i] = System.Convert.ToByte(arrString[i]);
                }
                arrBytValue = arrBytRet;
            }
            catch
            {
                throw new Exception("Error");
            }
        }
        //*************************************************
        //Name:SetProperty
        //Function:设置信息项
        //Input:strName 信息项名
        //Output:strValue 设定后的信息项
        //Notice:
        //*************************************************
        public void SetProperty(string strName, string strValue)
        {
            try
            {
                if (m_clsXD == null)
                {
                    throw new Exception("文件未打开异常");
                }
                // A new key becomes a Config element appended to the root, with its Value and a
                // Type of "string". For an existing key both are overwritten, so a key stored as
                // byte[] is retyped.
                string strSql = "//Config[@Key='" + strName + "']";
                XmlNode xn = m_clsXD.SelectSingleNode(strSql);
                //如果不存在,则给赋值给建立的参数

                if (xn == null)
                {
                    //先建立
                    XmlElement xe = m_clsXD.CreateElement("Config");
                    XmlElement xeVal = m_clsXD.CreateElement("Value");
                    XmlElement xeType = m_clsXD.CreateElement("Type");
                    //建立属性节点
                    XmlAttribute attr = m_clsXD.CreateAttribute("Key");
                    //把属性节点放到元素几点
                    xe.SetAttributeNode(attr);
                    //给属性值赋值
                    xe.SetAttribute("Key", strName);
                    //给值元素赋值
                    xeVal.AppendChild(m_clsXD.CreateTextNode(strValue));
                    //赋类型值
                    xeType.AppendChild(m_clsXD.CreateTextNode("string"));
                    //按顺序加入
                    xe.AppendChild(xeVal);
                    xe.AppendChild(xeType);
                    m_clsXD.DocumentElement.AppendChild(xe);
                }	
                else
                //如果存在则直接赋值
                {
                    xn["Value"].InnerText = strValue;
                    xn["Type"].FirstChild.Value = "string";
                }
                // The change is marked only when the edit succeeded, and nothing reaches disk
                // until Close.
                m_bHaveChanged = true;
            }

            catch (Exception)
            {
                //如果ingore错误的话。那么看看是不是有该值，有则清除，无则跳过	
                if (HaveProPerty(strName))
                {
                    RemoveProperty(strName);
                }
            }
        }
        //*************************************************
        //Name:SetProperty
        //Function:设定byte[]型的属性
        //Input:
        //Output:
        //Notice:
        //*************************************************
        public void SetProperty(string strName, byte[] arrBytValue)
        {
            // Encoding runs before the try, so a null array throws NullReferenceException to the
            // caller rather than Exception("Error"). An empty array stores an empty Value.
            string strValue = "";
            string strTemp = "";
            for (int i = 0; i < arrBytValue.Length; i++)
            {
                strTemp = arrBytValue[i].ToString() + "'";
                strValue = strValue + strTemp;
            }
            try
            {
                if (m_clsXD == null)
                {
                    throw new Exception("文件未打开异常");
                }

                string strSql = "//Config[@Key='" + strName + "']";
                XmlNode xn = m_clsXD.SelectSingleNode(strSql);
                //如果不存在,则给赋值给建立的参数

                if (xn == null)
                {
                    //先建立
                    XmlElement xe = m_clsXD.CreateElement("Config");
                    XmlElement xeVal = m_clsXD.CreateElement("Value");
                    XmlElement xeType = m_clsXD.CreateElement("Type");
                    //建立属性节点
                    XmlAttribute attr = m_clsXD.CreateAttribute("Key");
                    //把属性节点放到元素几点
                    xe.SetAttributeNode(attr);
                    //给属性值赋值
                    xe.SetAttribute("Key", strName);
                    //给值元素赋值
                    xeVal.AppendChild(m_clsXD.CreateTextNode(strValue));
                    //赋类型值
                    xeType.AppendChild(m_clsXD.CreateTextNode("byte[]"));
                    //按顺序加入
                    xe.AppendChild(xeVal);
                    xe.AppendChild(xeType);
                    m_clsXD.DocumentElement.AppendChild(xe);
                }
                else
                //如果存在则直接赋值
                {
                    xn["Value"].InnerText = strValue;
                    xn["Type"].FirstChild.Value = "byte[]";
                }
                m_bHaveChanged = true;
            }
            catch
            {
                // Unlike the string overload, a failure leaves any existing entry in place and
                // throws.
                throw new Exception("Error");
            }
        }
        //************************************************
        //Name:RemoveProperty
        //Function:移除一个属性
        //Input:无
        //Output:无
        //Notice:无
        //************************************************
        public void RemoveProperty(string strName)
        {
            // Throws when no document is open, which is why GetProperty and SetProperty call it
            // only after HaveProPerty confirms an entry. An absent key changes nothing and marks
            // no change.
            if (m_clsXD == null)
            {
                throw new Exception("文件未打开异常");
            }
            string strSql = "//Config[@Key='" + strName + "']";
            XmlNode xn = m_clsXD.SelectSingleNode(strSql);
            //如果不存在,则给赋值给建立的参数
            if (xn != null)
            {
                xn.ParentNode.RemoveChild(xn);
                m_bHaveChanged = true;
            }
        }
    }
}
