/*
 * Builds outgoing packages and processes returned ones by loading plugin types that configuration
 * names as "assembly:type" strings. BuiTirPack fills a package header, asks the configured box
 * object for sub-packages, and runs each sub-package's plaintext through the configured
 * content-control plugins in order. It then serializes the package to GB2312-encoded XML.
 * ProceByReturnTirPack deserializes a returned package, runs each sub-package's content through
 * the controls in reverse order to undo them, and passes the result to the configured unbox
 * object's BizProc. Static fields shared by every call hold the configuration sections and the
 * last extra state from an unpacking object.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using BasPostMeta;
using System.Xml;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.BaseClasses;
using System.Reflection;
using System.Collections;

/*
 * 根据apptest1001_1.0.0.wsdl.xml文件构造的天力微内核打包器。
 * 打包方式和结构配置都来自于此文件。
 * 需要程序员根据文件约定的结构编写"插件", "插件"是指
 * 具体的算法实现类，通过配置结合反射，实例化这些类，并调用类里面
 * 的约定方法来完成天力微内核打包器的构造。
 * 具体的天力微内核打包器的结构调整方式，也是在此文件里配置，而不在
 * 微内核的代码里面。这样就把天力微内核的"种类"从微内核的代码里面分离到
 * 微内核的配置文件里了。不但可以无需修改代码，达到配置的效果，而且可减
 * 少微内核维护的负担。微内核的代码只有一套，而"种类"（轻量或重量等）<=》配置。
 * 
 * 关于业务包组装的"表达类型"是指字符串类型，其值一般只简单的赋值为c#数据类型。
 * 要格式化，则需扩展格式说明。在定义微内核时不用考虑如此细节问题。
 */
namespace OrgPackService
{
    /// <summary>
    /// Holds only static state. The field initializers run in textual order, so syscof must stay
    /// above the two section fields that read from it.
    /// </summary>
    public class OrgPackSrv
    {
        //全局系统访问实例
        static SystemCfg syscof = Singleton<SystemCfg>.Instance;

        //包含服务配置和业务控制层类型的相关信息
        static ServicesConf serviceconfSec =
            syscof.GetCustomSection<ServicesConf>();

        //服务插件实现类的类型 （GZip gzEnc,Base64, scEnc...）
        static contentControlType contentControlTypeSec =
            syscof.GetCustomSection<contentControlType>();

        //获取其他状态信息属性
        static object _sesstionState = null;

        /// <summary>
        /// 根据package meta文件构造天力微内核包
        /// </summary>
        /// <param name="tiripPackage">待组包的压缩封装类型的引用</param>
        private static void InitTiripPackage(tiripPackageType tiripPackage
            , string serviceid)
        {
            // Fills the fixed header: the version, an identity carrying the given service id with
            // fixed credential strings, and a single SENDER router-session entry.
            tiripPackage.version = "1.0";
            tiripPackage.identity = new identityType();
            tiripPackage.identity.serviceId = serviceid;
            tiripPackage.identity.password = "<PASSWORD>";
            tiripPackage.identity.channelId = "<CHANNEL_ID>";

            tiripPackage.routerSession = new paramListType[1];
            tiripPackage.routerSession[0] = new paramListType();
            tiripPackage.routerSession[0].name = @"SENDER";
            tiripPackage.routerSession[0].value = @"nsrsbh";

            // Takes the control ids configured for the service in their configured order and
            // keeps, for each, the first registered plugin with a matching id. Ids with no
            // registered plugin are dropped. Example: ids [a, x, b] with plugins for a and b fill
            // 2 of 3 slots, giving [a, b] after trimming.
            string[] ccslist = serviceconfSec.GetControlSortIdsByService(serviceid);
            controlType[] ccall = contentControlTypeSec.GetControlPlugs();
            tiripPackage.contentControl = new controlType[ccslist.Length];
            int nctcc = 0;
            foreach (string controlsSortId in ccslist)
            {
                controlType ct = Array.Find<controlType>(ccall, 
                    delegate(controlType control)
                    {
                        return control.id == controlsSortId;
                    });
                if (ct != null)
                {
                    tiripPackage.contentControl[nctcc++] = ct;
                }
            }
            // Cuts off the unused tail slots left by unmatched ids, so the encoding loop never
            // meets null entries. The array order here is the order in which the controls encode.
            tiripPackage.contentControl = tiripPackage.contentControl.Take(nctcc).ToArray();
        }
        //通过程序集的名称，搜索，如果没有找到，则加载
        private static Assembly LoadAsem(string asemfile)
        {
            // Returns a loaded assembly only on an exact FullName match. A short name never equals
            // a full name carrying version and culture, so it goes to Load, which throws if the
            // assembly cannot be found.
            Assembly[] arrasems = AppDomain.CurrentDomain.GetAssemblies();
            
            foreach (Assembly item in arrasems)
            {
                if (item.FullName == asemfile)
                    return item;
            }

            AssemblyName asemname = new AssemblyName(asemfile);
            Assembly asem = AppDomain.CurrentDomain.Load(asemname);
            return asem; 
        }

        /// <summary>
        /// 对外公开的接口静态函数，用于一般情况下，天力微内核的组包。
        /// 组包完成后的返，返回相应的压缩包
        /// </summary>
        /// <param name="serviceid">待组包的服务编号</param>
        /// <param name="errmsg">组包过程的错误信息</param>
        /// <param name="Param">组包时所需要的参数</param>
        /// <returns>xml格式包（byte[] array，GB2312编码）</returns>
        public static byte[] BuiTirPack(string serviceid, out string errmsg, object Param)
        {
            errmsg = string.Empty;
            string errorcode = string.Empty;

            tiripPackageType tiripPackage = new tiripPackageType();
            // Header and control list are fixed from configuration before the box object runs, so
            // the control chain depends only on the service id.
            InitTiripPackage(tiripPackage, serviceid);

            /* 根据meta信息about业务控制层（缺省时，业务子包的顶层）
             * 找到和构造相应对象。
             * 构造时必需要有的参数，可以作为参数由外部传入。
             * savemodel标签，也是通过反射来调用业务控制层的相应方法。
             * 由于这是线协议的组包，因此，这部分可以忽略。
             */
            string boxclass = serviceconfSec.GetBoxClassByService(serviceid);
            // The config value is "assembly:type". The text before the first colon names the
            // assembly, and the text after it names the type. A value with no colon throws
            // IndexOutOfRangeException on index 1.
            string asem = boxclass.Split(@":".ToCharArray())[0];
            boxclass = boxclass.Split(@":".ToCharArray())[1];
            Assembly asem2 = LoadAsem(asem);  //通过asembly文件名字
            // GetType returns null for an unknown type name, which ends the build with a message
            // in errmsg instead of an exception.
            Type ccType = asem2.GetType(boxclass);
            if (ccType == null)
            {
                errmsg = "加载类型失败！";
                return null;
            }

            object boxlayobject = null;
            // The box type needs a public parameterless constructor and must implement
            // ISubPackgeBo, or the cast below throws. ServiceId is assigned before BDBox is
            // called.
            boxlayobject = Activator.CreateInstance(ccType);
            ((ISubPackgeBo)boxlayobject).ServiceId = serviceid;
            subPackageType[] results = ((ISubPackgeBo)boxlayobject).BDBox(Param);
            // State is read only after BDBox returns. A box object without IGetState counts as
            // successful, and its results are used as they are.
            if (boxlayobject is IGetState)
            {
                if (!((IGetState)boxlayobject).GetProcessState(
                    out errorcode, out errmsg))
                    return null;
            }

            // The sub-package objects are attached before encoding. The loop below sets content on
            // these same objects, so their content appears in the serialized package.
            tiripPackage.businessContent = results;


            // MakeOptionParams is called once per sub-package, and each returned table goes to
            // that sub-package's MakeParamsList.
            if (boxlayobject is IMadOptionParam)
            {
                foreach (subPackageType sub in results)
                {
                    Hashtable paramslist =
                        ((IMadOptionParam)boxlayobject).MakeOptionParams();
                    sub.MakeParamsList(paramslist);
                }
            }

            //如果当前子包有组包插件的数据需要调用组包插件来组包。
            foreach (subPackageType sub in results)
            {
                // running starts as the plaintext, and each control's Encode receives the previous
                // control's output. Example: controls [gzip, symmetric, base64] turn bytes into
                // compressed bytes, then ciphertext, then Base64 text. A new plugin instance is
                // created for each control and each sub-package, so SymmetricAlgEncode queries its
                // password on every pass.
                object running = sub.plaintext;
                //transportMeta: body -- encoding_algorithm
                foreach (controlType control in
                    tiripPackage.contentControl)
                {
                    //得到用于反射的成员类型
                    string controlasem = control.implclass.Split(
                        @":".ToCharArray())[0];
                    string controlclass = control.implclass.Split(
                        @":".ToCharArray())[1];
                    asem2 = LoadAsem(controlasem);   //asemble
                    Type controlType = asem2.GetType(controlclass);
                    if (controlType == null)
                    {
                        errmsg = "加载类型失败！";
                        return null;
                    }

                    object controlobject = Activator.CreateInstance(controlType);
                    running = ((IParsEncode)controlobject).Encode(running);
                    // The state is read only to fill errmsg. A failing plugin stops the build by
                    // returning null, which the next check turns into a null result carrying that
                    // plugin's message.
                    if (controlobject is IGetState)
                    {
                        ((IGetState)controlobject)
                            .GetProcessState(out errorcode, out errmsg);
                    }
                     if (running == null)
                    {
                        return null;
                    }
                    // Plugins that supply options add their table to the sub-package after
                    // encoding. With several such plugins, each adds its own table in chain order.
                    if (controlobject is IMadOptionParam)
                    {
                        Hashtable paramslist =
                            ((IMadOptionParam)controlobject).MakeOptionParams();
                        sub.MakeParamsList(paramslist);
                    }
                }
                // content takes running.ToString(), so the chain must end in a control that
                // returns a string, such as the Base64 one. A byte array at this point would give
                // its type name instead of the data.
                sub.content = running.ToString();
            }

            //把相应的对象按照xml序列化后返回。
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream,
                Encoding.Unicode);
            

            //写xml root节点
            XmlSerializer xmlizer =
                new XmlSerializer(typeof(tiripPackageType));
            // The package is serialized into the memory stream, which is then rewound and loaded
            // into a DOM so that the root attributes can be replaced.
            xmlizer.Serialize(stream, tiripPackage);

            stream.Seek(0, SeekOrigin.Begin);
            XmlReader reader = XmlReader.Create(stream);

            XmlDocument dom = new XmlDocument();
            dom.Load(reader);
            XmlElement xmlroot = dom.DocumentElement;

            // Removes every attribute the serializer put on the root, including namespace
            // declarations. Only version and the data-spec default namespace are then added back.
            xmlroot.Attributes.RemoveAll(); //for tair 
            XmlAttribute xmlattr = 
                dom.CreateAttribute(@"version");
            xmlattr.Value = @"1.0";
            XmlAttribute xmlnstri =
                dom.CreateAttribute(@"xmlns");
            xmlnstri.Value = @"http://www.chinatax.gov.cn/dataspec";
            xmlroot.Attributes.Append(xmlattr);
            // OuterXml of the root element carries no XML declaration. When the text is then
            // encoded to GB2312, characters outside that code page are replaced by the encoding's
            // fallback.
            xmlroot.Attributes.Append(xmlnstri);

            //tari服务又BUG 处理不了stream utf8,因而返回时用byte[] 且采用GB2312编码
            return Encoding.GetEncoding(@"gb2312").GetBytes(xmlroot.OuterXml);
        }
        /// <summary>
        /// 天力返回包的解包程序。
        /// </summary>
        /// <param name="dpmeta">返回的压缩包</param>
        /// <param name="errorcode">错误码</param>
        /// <param name="errormessage">错误信息</param>
        /// <returns>true成功，false失败</returns>
        public static bool ProceByReturnTirPack(byte[] dpmeta
            , out string errorcode, out string errormessage)
        {
            // Reads the bytes as GB2312 text, matching what BuiTirPack emits. DTD processing is
            // prohibited and no resolver is set.
            XmlSerializer xmlizer =
                new XmlSerializer(typeof(tiripPackageType));
            MemoryStream stream = new MemoryStream(dpmeta);
            StreamReader reader = new StreamReader(stream, 
                    Encoding.GetEncoding(@"gb2312"));
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            tiripPackageType tiripPackage =
                (tiripPackageType)xmlizer.Deserialize(XmlReader.Create(reader, settings));
            // returnState must be present, or this line throws. The server's code and message are
            // copied out before any plugin runs, so the caller receives them even when the code
            // signals failure.
            errorcode = tiripPackage.returnState.returnCode;
            errormessage = tiripPackage.returnState.returnMessage;

            //00000000 表示解包成功... ==0
            if (errorcode != "00000000")
                return false;

            //根据包的情况回调相应的业务对象
            controlType[] registcontrols = contentControlTypeSec.GetControlPlugs();
            // Each sub-package's content goes through the package's controls from last to first,
            // undoing the packing order. Example: [gzip, symmetric, base64] is undone as base64,
            // then symmetric, then gzip.
            foreach (subPackageType sub in tiripPackage.businessContent)
            {
                object innerdata = sub.content;
                for (int i = tiripPackage.contentControl.Length -
                    1; i >= 0; i--)
                {
                    // Unlike packing, the returned control is matched against the registered
                    // plugins by type, not by id. A control whose type is not registered is
                    // skipped, and the data passes through unchanged.
                    controlType thiscontentControl = Array.Find<controlType>(registcontrols, 
                        delegate(controlType control)
                        {
                            return control.type == tiripPackage.contentControl[i].type;
                        });

                    if (thiscontentControl != null)
                    {
                        // If GetType cannot find the named type it returns null, and
                        // CreateInstance then throws ArgumentNullException instead of returning
                        // false.
                        Type controlType = LoadAsem(thiscontentControl.implclass.Split(
                            (":").ToCharArray())[0]).GetType(thiscontentControl.implclass.Split( 
                            (":").ToCharArray())[1]);
                        IParsEncode parschain =
                            (IParsEncode)Activator.CreateInstance(controlType);
                        innerdata = parschain.Decode(innerdata);
                        if (parschain is IGetState)
                        {
                            // A decoder that reports failure stops unpacking at once, and its code
                            // and message replace the server's.
                            if (!((IGetState)parschain).GetProcessState(
                                out errorcode, out errormessage))
                                return false;
                        }
                    }
                }
                // The unbox class is looked up by the service id carried in the returned package,
                // and a new instance is created for each sub-package. A type name that is not
                // found makes CreateInstance throw.
                string bizassemble = serviceconfSec.GetUnBoxClassByService(
                    tiripPackage.identity.serviceId);
                string bizasemble2 = bizassemble.Split(@":".ToCharArray())[0];
                bizassemble = bizassemble.Split(@":".ToCharArray())[1];
                Assembly asem2 = LoadAsem(bizasemble2);  //通过asembly文件名字
                Type ccType = asem2.GetType(bizassemble);

                object bizlayerinstance = null;
                bizlayerinstance = Activator.CreateInstance(ccType);

                object deParams = null;
                // The sub-package's stored options are passed only when the business object
                // implements IMadOptionParam. Otherwise BizProc receives null as its second
                // argument.
                if (bizlayerinstance is IMadOptionParam)
                {
                    deParams = sub.GetOptionParams();
                }

                ((ISubPackgeBo)bizlayerinstance).BizProc(innerdata, deParams);

                if (bizlayerinstance is IGetState)
                {
                    if (!((IGetState)bizlayerinstance).GetProcessState(
                        out errorcode, out errormessage))
                    {
                        return false;
                    }
                }
                // Each sub-package overwrites the shared static field, so only the last value
                // survives. The field is never cleared, so a call whose objects lack
                // IGetStateEntend leaves the previous call's value in place.
                if (bizlayerinstance is IGetStateEntend)
                {
                    _sesstionState = ((IGetStateEntend)bizlayerinstance).GetAddtionState();
                }
            }
            // Reaching here means the server returned the success code and every decoder and
            // business object that reports state reported success.
            return true;
        }
        /// <summary>
        /// Returns the extra state left by the most recent unpacking business object that
        /// implemented IGetStateEntend, or null if none has yet.
        /// </summary>
        public static object SessionState
        {
            get
            {
                return _sesstionState;
            }
        }

        public static object GetAddtionState()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// 仅进行相关业务处理，该处理无控制层组包与解包所产生的状态保存过程。
        /// 即是说，调接口的整个过程，不产生任何线协议相应的处理。是个完全从
        /// 业务对象层到业务对象层的处理过程
        /// </summary>
        /// <param name="serviceid">服务编码</param>
        /// <param name="bizdata">入库业务数据对象</param>
        /// <param name="errorcode">错误码</param>
        /// <param name="errormessage">错误信息</param>
        /// <returns>是否成功</returns>
        public static bool DoBizServiceWithoutTrip(
            string serviceid, object bizdata, out string errorcode,
            out string errormessage)
        {
            // Skips configuration and the control chain. It scans every loaded assembly for the
            // first type whose BoServiceAttribute carries the service id, then calls that type's
            // public BizProc with bizdata and a null second argument.
            Assembly[] asemblies = AppDomain.CurrentDomain.GetAssemblies();
            errorcode = "";
            errormessage = "";

            foreach (Assembly asemble in asemblies)
            {
                // GetTypes throws ReflectionTypeLoadException when any type in an assembly cannot
                // be loaded, which aborts the whole scan.
                Type[] types = asemble.GetTypes();
                foreach (Type type in types)
                {
                    // Only the first attribute found on each type is compared. Inherited
                    // attributes are not considered because inherit is false.
                    BoServiceAttribute[] objs =
                        (BoServiceAttribute[])type.GetCustomAttributes(
                        typeof(BoServiceAttribute), false);
                    if ((objs != null) && (objs.Length > 0)
                        && (objs[0].BOServiceId == serviceid))
                    {
                        // The type needs a public parameterless constructor. BizProc is located by
                        // name, so the type need not implement ISubPackgeBo. If no such method
                        // exists, nothing is invoked, yet the call still returns true unless
                        // IGetState reports failure.
                        object instance = Activator.CreateInstance(
                            type, null, null);
                        //对象成功...调用BizProc函数
                        MethodInfo bizproc = type.GetMethod("BizProc",
                            BindingFlags.Public | BindingFlags.Instance);
                        if (bizproc != null)
                        {
                            bizproc.Invoke(instance, new object[2] { bizdata, null });
                        }
                        //超出控制层需要返回的状态调
                        if (instance is IGetState)
                        {
                            if (!((IGetState)instance).GetProcessState(out errorcode
                                , out errormessage))
                            {
                                return false;
                            }
                        }
                        // The first matching type ends the search, so any other type declaring the
                        // same id is never used.
                        return true;
                    }
                }
            }
            // No type declares the id, so nothing was processed.
            return false;
        }

        /// <summary>
        /// 根据服务号构建相应的包内容(除content的包内容)。
        /// 新增加的接口，来源于业务界面的需求。
        /// </summary>
        /// <param name="serviceid">服务编码</param>
        /// <param name="Param">组包时所需要的参数</param>
        /// <returns>内层包内容(string)</returns>
        public static string DoBuiTirPack(string serviceid, out string errmsg, object Param)
        {
            string errorcode = string.Empty;
            errmsg = string.Empty;

            // Performs only the box step of BuiTirPack, with no header, control chain or
            // serialization. The text returned comes from the first sub-package's plaintext.
            string boxclass = serviceconfSec.GetBoxClassByService(serviceid);
            string asem = boxclass.Split(@":".ToCharArray())[0];
            boxclass = boxclass.Split(@":".ToCharArray())[1];
            Assembly asem2 = LoadAsem(asem);  //通过asembly文件名字
            Type ccType = asem2.GetType(boxclass);
            if (ccType == null)
            {
                // Unlike BuiTirPack, a missing type returns an empty string without setting
                // errmsg.
                return string.Empty;
            }

            object boxlayobject = null;
            boxlayobject = Activator.CreateInstance(ccType);
            ((ISubPackgeBo)boxlayobject).ServiceId = serviceid;
            // BDBox must return at least one sub-package whose plaintext is a byte array. Only the
            // first is used, decoded as GB2312, and an empty array throws when element 0 is read.
            subPackageType[] results = ((ISubPackgeBo)boxlayobject).BDBox(Param);
            if (boxlayobject is IGetState)
            {
                if (!((IGetState)boxlayobject).GetProcessState(
                    out errorcode, out errmsg))
                    return string.Empty;
            }

            //得到结果子包
            subPackageType result = results[0];

            //得到内层包内容的byte[]格式
            byte[] resultBytes = (byte[])result.plaintext;

            //转换为string,同样预支支持gb2312
            string resultInner = Encoding.GetEncoding(@"gb2312").GetString(resultBytes);

            return resultInner;
        }
    }
}
