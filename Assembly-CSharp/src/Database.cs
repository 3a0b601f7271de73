using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using HomeTypeCore;
using System.Security.Cryptography;

/// <summary>
/// Holds app-wide static settings and shared state. Nothing here is reset automatically, so values
/// persist across screens until they are overwritten.
/// </summary>
public class Database
{
	#region 触摸事项
	
	/// <summary>
	/// 用于测试不同平台间的差异
	/// </summary>
	public static string isTouch;
	/// <summary>
	/// 控制窗口转圈动画
	/// </summary>
	public static NGUILoadingController commLoading;
	/// <summary>
	/// 用户半透明罩
	/// </summary>
	public static NGUILoadingController commLoadingProduct;
	/// <summary>
	/// 弹出广告栏
	/// </summary>
	public static bool isPopProclamation;
	
	#endregion
	//////////////////////////////////////
	#region 数据交换
	
	#region 请求服务器平台（服务器地址标识）
	public static string server = "http://www.vendor.example/";
	#endregion
	/// <summary>
	/// 交易唯一标识 - 用户登录
	/// </summary>
	public static string tradeId_userLogin = "diy3d_userLogin";
	/// <summary>
	/// 交易唯一标识 - 用户登出
	/// </summary>
	public static string tradeId_userLogout = "diy3d_userLogout";
	/// <summary>
	/// 交易唯一标识 - 用户反馈
	/// </summary>
	public static string tradeId_saveFeedback = "diy3d_saveFeedback";
	/// <summary>
	/// 交易唯一标识 - 获取我的户型列表
	/// </summary>
	public static string tradeId_queryMyRoomList = "diy3d_queryMyRoomList";
	/// <summary>
	/// 交易唯一标识 - 获取户型列表
	/// </summary>
	public static string tradeId_queryRoomList = "diy3d_queryRoomList";
	/// <summary>
	/// 交易唯一标识 - 获取户型
	/// </summary>
	public static string tradeId_queryRoom = "diy3d_queryRoom";
	/// <summary>
	/// 交易唯一标识 - 检查模版列表
	/// </summary>
	public static string tradeId_checkModelList = "diy3d_checkModelList";
	/// <summary>
	/// 交易唯一标识 - 创建新户型
	/// </summary>
	public static string tradeId_addRoom = "diy3d_addRoom";
	/// <summary>
	/// 交易唯一标识 - 更新户型
	/// </summary>
	public static string tradeId_updateRoom = "diy3d_updateRoom";
	/// <summary>
	/// 交易唯一标识 - 获取模版列表
	/// </summary>
	public static string tradeId_queryModelList = "diy3d_queryModelList";
	/// <summary>
	/// 交易唯一标识 - 获取模版物料
	/// </summary>
	public static string tradeId_queryMaterialList = "diy3d_queryMaterialList";
	/// <summary>
	/// 交易唯一标识 - 获取场景列表
	/// </summary>
	public static string tradeId_queryAreaList = "diy3d_queryAreaList";
	/// <summary>
	/// 交易唯一标识 - 获取场景
	/// </summary>
	public static string tradeId_queryArea = "diy3d_queryArea";
	/// <summary>
	/// 交易唯一标识 - 零件查询
	/// </summary>
	public static string tradeId_queryPartList = "diy3d_queryPartList";
	/// <summary>
	/// 交易唯一标识 - 全部物料查询
	/// </summary>
	public static string tradeId_queryAllClass = "diy3d_queryAllClass";
	/// <summary>
	/// 交易唯一标识 - 是否已经登录
	/// </summary>
	public static string tradeId_checkLogin = "diy3d_checkLogin";
	/// <summary>
	/// 交易唯一标识 - 删除户型模版
	/// </summary>
	public static string tradeId_deleteRoom = "diy3d_deleteRoom";
	/// <summary>
	/// 交易唯一标识 - 生成渲染请求
	/// </summary>
	public static string tradeId_addRendering = "diy3d_addRendering";
	/// <summary>
	/// 交易唯一标识 - 获取待处理渲染
	/// </summary>
	public static string tradeId_queryPendingRendering = "diy3d_queryPendingRendering";
	/// <summary>
	/// 交易唯一标识 - 更新渲染状态
	/// </summary>
	public static string tradeId_updateRenderingStatus = "diy3d_updateRenderingStatus";
	/// <summary>
	/// 交易唯一标识 - 获取渲染信息
	/// </summary>
	public static string tradeId_queryPendingRenderingList = "diy3d_queryPendingRenderingList";
	/// <summary>
	/// 交易唯一标识 - 获取待处理线框渲染图片更新请求
	/// </summary>
	public static string tradeId_queryPendingRenderingImage = "diy3d_queryPendingRenderingImage";
	/// <summary>
	/// 交易唯一标识 - 获取待处理线框渲染图片更新请求
	/// </summary>
	public static string tradeId_queryPendingRenderingSolidImage = "diy3d_queryPendingRenderingSolidImage";
	/// <summary>
	/// 交易唯一标识 - 获取用户皮肤列表
	/// </summary>
	public static string tradeId_queryClientSkinList = "diy3d_queryClientSkinList";
	/// <summary>
	/// 交易唯一标识 - 客户端用户登录
	/// </summary>
	public static string tradeId_clientLogin = "diy3d_clientLogin";
	/// <summary>
	/// 交易唯一标识 - 客户端用户注册
	/// </summary>
	public static string tradeId_clientRegister = "diy3d_clientRegister";
	/// <summary>
	/// 交易唯一标识 - 广告栏获取
	/// </summary>
	public static string tradeId_queryClientMessageList = "diy3d_queryClientMessageList";
	/// <summary>
	/// 交易唯一标识 - 天气状况获取
	/// </summary>
	public static string tradeId_diy3d_queryCityWeather = "diy3d_queryCityWeather";
	/// <summary>
	/// 交易唯一标识 - 产品包列表获取
	/// </summary>
	public static string tradeId_diy3d_queryProductList = "diy3d_queryProductList";
	/// <summary>
	/// 交易唯一标识 - 添加到购物车
	/// </summary>
	public static string tradeId_diy3d_addToShopCart = "diy3d_addToShopCart";
	/// <summary>
	/// 物料表大类数据
	/// </summary>
	public static string[] bigClassIDs = { string.Empty, "1001", "1429", "1985", "5703" };
	/// <summary>
	/// 返回码的JSON中character串
	/// </summary>
	public static string retCode = "retCode";
	/// <summary>
	/// 返回信息的JSON中character串
	/// </summary>
	public static string retMsg = "retMsg";
	/// <summary>
	/// 用户登录标识符
	/// </summary>
	public static string jsessionid = "jsessionid";
	/// <summary>
	/// 默认成功返回码
	/// </summary>
	public static string respond_success = "0000";
	/// <summary>
	/// 没有返回值的更新
	/// </summary>
	public static string respond_noUpgradeData = "4002";
	/// <summary>
	/// JSONServlet URL 
	/// </summary>
	public static string jsonURL = "http://192.168.1.198:8106/diy3d/json.html";
	/// <summary>
	/// 新用户登录地址
	/// </summary>
	public static string newUserLogin = "http://www.vendorportal.example/user/register.html";
	/// <summary>
	/// 忘记密码地址
	/// </summary>
	public static string forgetPassworld = "http://www.vendorportal.example/user/findPwd.html";
	#endregion
	////////////////////////////////////////
	#region 用户数据
	/// <summary>
	/// 用户信息
	/// </summary>
	public static UserInfo userInfo;
	/// <summary>
	/// 主程序当前版本
	/// </summary>
	public static string version_main;
	/// <summary>
	/// 帮助程序当前版本
	/// </summary>
	public static string version_help;
	#endregion
	////////////////////////////////////////
	#region 城市列表初始化及默认城市
	/// <summary>
	/// 省份列表 id - 省份名
	/// </summary>
	public static Dictionary<string, string> provinceList;
	/// <summary>
	/// 城市列表集合 省份id - &lt; 城市 id - 城市名 &gt; 
	/// </summary>
	public static Dictionary<string, Dictionary<string, string>> cityList;
	/// <summary>
	/// 区域列表集合     id为城市id 并且别墅居室格局的区域不需要设置cityid   区域id - &lt; 居室户型id - 区域名 &gt; 
	/// </summary>
	public static Dictionary<string, Dictionary<string, string>> areaList;
	/// <summary>
	/// 省份列表id的关键字列表
	/// </summary>
	public static List<string> provinceKeyList;
	/// <summary>
	/// 默认省份index(省份列表)
	/// </summary>
	public static int defaultProvinceIndex = -1;
	/// <summary>
	/// 默认城市index(城市列表)
	/// </summary>
	public static int defaultCityIndex = -1;
	/// <summary>
	/// 默认省份id(省份列表)
	/// </summary>
	public static string defaultProvinceId = string.Empty;
	/// <summary>
	/// 默认城市id(城市列表)
	/// </summary>
	public static string defaultCityId = string.Empty;
	/// <summary>
	/// 是否使用默认配置
	/// </summary>
	public static bool useDefault;
	#endregion
	////////////////////////////////////////
	#region ngui默认的省市设置
	/// <summary>
	/// ngui默认的省市设置
	/// </summary>
	public static int nguiDefaultProvinceIndex = -1;
	/// <summary>
	/// ngui默认的省市设置
	/// </summary>
	public static int nguiDefaultCityIndex = -1;
	/// <summary>
	/// ngui默认的省市设置
	/// </summary>
	public static string nguiDefaultProvinceId = string.Empty;
	/// <summary>
	/// ngui默认的省市设置
	/// </summary>
	public static string nguiDefaultCityId = string.Empty;
	#endregion
	////////////////////////////////////////
	#region 户型管理中相关数据
	/// <summary>
	/// 户型类型数组
	/// </summary>
	public static string[] roomTypeArray = { "一居室", "两居室", "三居室", "四居室", "五居以上", "公寓", "复式", "别墅", "其他" };
	/// <summary>
	/// 户型风格数组
	/// </summary>
	public static string[] roomStyleArray = { "现代", "简约", "地中海", "美式", "欧式", "日式", "韩式", "新古典", "其他" };
	/// <summary>
	/// 户型空间数组
	/// </summary>
	public static string[] roomSpaceArray = { "客厅", "卧室", "厨房", "卫生间", "书房", "阳台", "走廊", "其他" };
	/// <summary>
	/// 户型权限数组
	/// </summary>
	public static string[] authorityArray = { "仅对自己可见", "对所有用户可见" };
	/// <summary>
	/// 场景截图
	/// </summary>
	public static byte[] sceneSnapshot;
	#endregion
	////////////////////////////////////////
    #region 服务器请求查询物料列表后的存储对象
    /// <summary>
    /// 大类列表
    /// </summary>
    public static List<ClassListData> classListData;
    /// <summary>
    /// Sub-class lists kept alongside classListData. They are null until something assigns them.
    /// </summary>
    public static List<ClassListData> class_1;
    public static List<ClassListData> class_2;
    public static List<ClassListData> class_3;
    #endregion
	////////////////////////////////////////
	#region 罗经点
    /// <summary>
    /// 环境是否初始化
    /// </summary>
    public static bool isInitialise;
    /// <summary>
    /// 网格画线间距
    /// </summary>
    public static float gridStep = 0.2f;
    /// <summary>
    /// 网格画线次数
    /// </summary>
    public static int gridNumber = 250;
    /// <summary>
    /// 延长碰撞线的搜索方向
    /// </summary>
    public static int extendLineDir = 1;
    /// <summary>
    /// 固定物体选中时包围框需显示，包围框物体
    /// </summary>
    public static GameObject fixedObjectSelect;
    /// <summary>
    /// 鼠标是否在画图内部，如果不在画图内部则无效
    /// </summary>
    public static bool overInPanel;

    /// <summary>
    /// 默认的视图相机旋转到指定角度
    /// </summary>
    public static Vector3 defaultNormalCameraRotation;

    /// <summary>
    /// 信息弹出框
    /// </summary>
    public static bool popMessageWindow = false;
    #endregion
	////////////////////////////////////////
	#region 数据传输相关
    /// <summary>
    /// 标记需要显示的数据
    /// </summary>
    public static string debugInfo = "DebugInfo";
    /// <summary>
    /// 画布空间那里共享的undo对象
    /// </summary>
    public static DesignUndo designUndo;
    /// <summary>
    /// 窗口弹出遮罩
    /// </summary>
    public static bool isScreenWindowPop;
    /// <summary>
    /// 程序运行状态
    /// </summary>
    public static State state;
    /// <summary>
    /// 命令标志
    /// </summary>
    public static string commandSign = "command";
    /// <summary>
    /// 设计界面的相机缩放限制.
    /// </summary>
    public static float DesginCameraScaleMin = 1;
    /// <summary>
    /// 设计界面的相机缩放限制.
    /// </summary>
    public static float DesginCameraScaleMax = 15;
    /// <summary>
    /// 墙的主体厚
    /// </summary>
    public static float homeWallThick = 0.24f;
    /// <summary>
    /// 阳台高
    /// </summary>
    public static float homeBalconyHeight = 0.7f;
    /// <summary>
    /// 阳台的扶手间隙
    /// </summary>
    public static float BalconyHandrailGap = 0.2f;
    /// <summary>
    /// 阳台的扶手高
    /// </summary>
    public static float BalconyHandrailHeight = 0.1f;
    /// <summary>
    /// 洞口的间隙值
    /// </summary>
    public static float holeGap = 0.1f;
    /// <summary>
    /// 代表无效的3D空间坐标
    /// </summary>
    public static Vector3 emptyVector3 = Vector3.one * 10000;
    /// <summary>
    /// 整体移动中有标记对象，最后加载完物料进行赋值操作
    /// </summary>
    public static ProductData pd;
    /// <summary>
    /// 物体到墙壁的吸附距离
    /// </summary>
    public static float snapRadius = 0.1f;
    /// <summary>
    /// 预置对象地形xml数据
    /// </summary>
    public static List<float[]> prefabHomeData = new List<float[]>() 
    {
        new float[]{0,0,0,4,3.4f,4,3.4f,3,4,3,4,1,3.4f,1,3.4f,0}
    };
	#endregion
	//////////////////////////////////////////
	#region 摄像机参数
	/// <summary>
	/// 触动触发事件距离
	/// </summary>
	public static float eventDistance = 2;
	/// <summary>
	/// 触动触发事件角度
	/// </summary>
	public static float eventAngle = 70;
	/// <summary>
	/// 视角转动的时间
	/// </summary>
	public static float animFullTime = 1.5f;
	/// <summary>
	/// 还原等待时间
	/// </summary>
	public static float animReturnWait = 5;
	/// <summary>
	/// 动画名称
	/// </summary>
	public static string[] animDefineNames = { "R_Y_P", "R_Y_N", "T_X_P", "T_X_N", "men_DH" };
    /// <summary>
    /// 服务器请求成功后接收user [0]和help [1]的版本号
    /// </summary>
    public static List<string> systemManager = new List<string>() { "system", string.Empty };
    #endregion
	//////////////////////////////////////////
	#region 户型皮肤
	public static ViewModeName lastViewModeName;
	#endregion
	//////////////////////////////////////////
	#region 墙体
	/// <summary>
	/// 专属墙体图片分辨率
	/// </summary>
	public static float uvW = 512;
	/// <summary>
	/// 专属墙体图片分辨率
	/// </summary>
	public static float uvH = 512;
	/// <summary>
	/// 墙体地砖边界向内缩小宽度
	/// </summary>
	public static float ceilingBorder = 0.015f;
	/// <summary>
	/// 是否显示测量尺
	/// </summary>
	public static bool showMeasure = false;
	/// <summary>
	/// 墙体线偏移
	/// </summary>
	public static float wallLineOffset = 0.005f;
	#endregion
	//////////////////////////////////////////
	#region 墙体地砖绘制颜色定义
	public static Color[] polyNormalColors =	new Color[]{new Color(0,104/255f,201/255f)
		,new Color(0,177/255f,233/255f)
		,new Color(207/255f,219/255f,223/255f)
		,Color.white
		,Color.yellow
		,new Color(60/255f,142/255f,29/255f)
		,new Color(119/255f,198/255f,88/255f)
		,new Color(179/255f,255/255f,149/255f)
		, new Color(167/255f,225/255f,244/255f)
	};
	/// <summary>
	/// This array is index-aligned with polyNormalColors. Both hold nine entries, and the same
	/// index gives the normal and the selected colour of one element kind, so keep the two arrays
	/// the same length and order.
	/// </summary>
	public static Color[] polySelectColors =	new Color[]{new Color(188/255f,38/255f,38/255f)
		,new Color(235/255f,85/255f,85/255f)
		,new Color(1,200/255f,200/255f)
		,Color.red
		, Color.gray
		,new Color(21/255f,145/255f,3/255f)
		,new Color(42/255f,201/255f,9/255f)
		,new Color(125/255f,1,46/255f)
		,new Color(254/255f,237/255f,4/255f)
	};
	/// <summary>
	/// The outer measure line is light grey and the inner one is black, so both are fully opaque.
	/// </summary>
	public static Color measureLineColor = new Color(0.8f,0.8f,0.8f,1);
	public static Color measureLineColorInner = new Color(0,0,0,1);
	#endregion
	//////////////////////////////////////////
	#region 户型模型默认值列表
	/// <summary>
	/// 环境贴图url
	/// </summary>
	public static string defaultLightUrl = "http://3d.vendor.example/upload/unity3d/Browser/Contents/light_1.unity3d";
	/// <summary>
	/// 默认的门信息
	/// </summary>
	public static List<DefaultDoorAndWindowData> defaultDoors;
	/// <summary>
	/// 默认的窗信息
	/// </summary>
	public static List<DefaultDoorAndWindowData> defaultWindows;
	/// <summary>
	/// 默认的楼梯信息
	/// </summary>
	public static List<DefaultDoorAndWindowData> defaultStairs;
	/// <summary>
	/// 默认的立柱信息
	/// </summary>
	public static List<DefaultDoorAndWindowData> defaultPost;

	#endregion
	//////////////////////////////////////////
	#region 生成地形装饰物编辑器参数
	/// <summary>
	/// 墙壁编辑周围细分成30份 Mathf.PI * 2 * (wallDiameter / 2) / 30 需要门的中心坐标点和圆的圆心相同
	/// 这样的作用是方便在实现一些弧度门洞图形的时候能有一个比较精确的位置去挖洞
	/// </summary>
	public static int postSubdivision = 30;
	/// <summary>
	/// 多边形闭合的阀值
	/// </summary>
	public static float loopThreshold = 0.2f;
	/// <summary>
	/// 门转向的决定阀值
	/// </summary>
	public static float doorChangeDirThreshold = 0.8f;

	/// <summary>
	/// 墙体的高度
	/// </summary>
	public static float wallLineHeight = 0.15f;
	/// <summary>
	/// 各个图元的Z偏移量
	/// </summary>
	public static float[] elementZorder = { -0.05f, -0.05f, 0f, 0.05f, 0.1f };
	/// <summary>
	/// 选中物体在Z方向上偏移量
	/// </summary>
	public static float selectZoffset = -0.01f;
	/// <summary>
	/// 点击起始坐标和抬起坐标黏连的距离
	/// </summary>
	public static float rotationAngle = 45;

	/// <summary>
	/// 默认的管线包围盒值，mouseDown和mouseUp的有效值连续性
	/// </summary>
	public static float deviation = 5000;
	/// <summary>
	/// 同向墙体连成直线判断夹角
	/// </summary>
	public static float lenDeviation = 0.01f;
	#endregion
	//////////////////////////////////////////
	#region 户型
	/// <summary>
	/// 当前户型窗口
	/// </summary>
	public static OpenFileType curOpenFileType;
	/// <summary>
	/// This flag stays set until code elsewhere clears it, because the field is static.
	/// </summary>
	public static bool savedAndNew;
	/// <summary>
	/// 矩阵转面
	/// </summary>
	public static Matrix4x4 suitMatToLocal;
	/// <summary>
	/// 面转矩阵
	/// </summary>
	public static Matrix4x4 suitMatToWorld;
	/// <summary>
	/// A shared object and rotation slot with no initial value, so both start as null and identity.
	/// </summary>
	public static GameObject aaa;
	public static Quaternion aaaq;
	/// <summary>
	/// 4个导航界面，摄像机，摄像机目标点
	/// </summary>
	public static Vector3 max_cameraPosition, max_cameraTargetPosition;
	/// <summary>
	/// 最大的摄像机视野
	/// </summary>
	public static float max_cameraFOV;
	/// <summary>
	/// 设计界面修改后的摄像机数据
	/// </summary>
	public static Vector3 u_cameraPosition;
	/// <summary>
	/// Together with u_cameraPosition and u_cameraTargetPosition, these record the camera state
	/// after the user edits it on the design screen.
	/// </summary>
	public static Quaternion u_cameraRotaion;
	public static Quaternion u_cameraBodyRotaion;
	public static Vector3 u_cameraTargetPosition;
	/// <summary>
	/// 获取客户端上传的户型角度
	/// </summary>
	public static List<CameraInfo> userRenderCameras;
	/// <summary>
	/// 渲染数量限制
	/// </summary>
	public static int limitRender = 5;
	/// <summary>
	/// 当前选择的摄像机视点角度
	/// </summary>
	public static List<int> curSelectCameraInfos;
	/// <summary>
	/// 当前选择的摄像机视点角度
	/// </summary>
	public static int curSelectCameraIndex = -1;
	/// <summary>
	/// 标志是否手工操作图表拖动
	/// </summary>
	public static bool incnDraging;
	/// <summary>
	/// 图标数据是否改变
	/// </summary>
	public static bool iconHasChange;
	/// <summary>
	/// 隐藏相机图标
	/// </summary>
	public static bool hideCameraIcons;
	/// <summary>
	/// 摄像机位置曲线
	/// </summary>
	public static List<AnimationCurve> cameraCurves;
	/// <summary>
	/// 相机的旋转曲线
	/// </summary>
	public static List<AnimationCurve> cameraRotationCurves;

	#endregion
	//////////////////////////////////////////
	#region 渲染
	/// <summary>
	/// 渲染类型
	/// </summary>
	public static RenderTypes renderTypes;

	/// <summary>
	/// 当前渲染操作的步骤
	/// </summary>
	public static ExportInfo exportInfo;
	/// <summary>
	/// 当前渲染操作的截图步骤
	/// </summary>
	public static int curExportIndex = 1;
	/// <summary>
	/// 允许截图--影响倒计时
	/// </summary>
	public static bool allowExport;
	/// <summary>
	/// 截图提示文字
	/// </summary>
	public static string exportMessage = string.Empty;
	/// <summary>
	/// 截图存储地址
	/// </summary>
	public static string exportPath = "E:/";
	/// <summary>
	/// 截图结束标志
	/// </summary>
	public static string exportSuccess = "2";
	/// <summary>
	/// 成功返回文件数
	/// </summary>
	public static int successNum;
	/// <summary>
	///  渲染结束标志
	/// </summary>
	public static bool rotating;
	/// <summary>
	/// 墙壁挖洞切割模板的本地存储位置
	/// </summary>
	public static string stencilFileName;
	/// <summary>
	/// 墙壁挖洞切割模板的缩放信息
	/// </summary>
	public static Vector3 stencilScale = Vector3.zero;
	/// <summary>
	/// 墙壁挖洞切割模板的位置信息
	/// </summary>
	public static Vector3 stencilPosition = Vector3.zero;
	/// <summary>
	/// 高清渲染场景地址
	/// </summary>
	public static string userCubmeap;
	/// <summary>
	/// 城市天气情况
	/// </summary>
	public static CityWeather cityWeather;
	/// <summary>
	///  有新渲染结果
	/// </summary>
	public static bool isNewRenderResult = false;
	#endregion
	//////////////////////////////////////////
	#region 创建户型相关
	/// <summary>
	/// ngui的事件拦截
	/// </summary>
	public static bool nguiEventIntercept;
	/// <summary>
	/// 下载的Url总计数，用来判断是否所有url都下载成功
	/// </summary>
	public static int matURLLoadCount;
	/// <summary>
	/// 加载场景中的提示信息
	/// </summary>
	public static string loadHint = string.Empty;
	/// <summary>
	/// 加载进度
	/// </summary>
	public static float loadProgress;
	/// <summary>
	/// 是否正在打包批处理合并网格
	/// </summary>
	public static bool isBatching;
	#endregion
	//////////////////////////////////////////
	#region 对象操作
	/// <summary>
	/// 选中物体的数组
	/// </summary>
	public static List<SelectedObject> selectedObjects;
	/// <summary>
	/// 对象位置是否发生了改变
	/// </summary>
	public static int isOverSelected;
	/// <summary>
	/// 两物体重叠操作延时时间
	/// </summary>
	public static float deleteDelay = 0.15f;
	/// <summary>
	/// 单个物体移动的缓存
	/// </summary>
	public static ObjectTransformUndo undo;
	/// <summary>
	/// 单个物体的中心点
	/// </summary>
	public static Vector3 aloneHoverCenter;
	#endregion
	//////////////////////////////////////////
	#region 散货移动物操作变量
	/// <summary>
	/// 散货材质替换时产生md5值的数组
	/// </summary>
	public static List<string> MD5List;
	/// <summary>
	/// 最小尺寸
	/// </summary>
	public static Rect minRect = new Rect(0.75f, 0.75f, 0.25f, 0.25f);
	/// <summary>
	/// 默认值
	/// </summary>
	public static Rect maxRect = new Rect(0f, 0f, 1f, 1f);

	/// <summary>
	/// 平移速度
	/// </summary>
	public static float moveSpeed = 15f;
	/// <summary>
	/// 旋转速度
	/// </summary>
	public static float rotateSpeed = 1f;
	/// <summary>
	/// 微调速度
	/// </summary>
	public static float stepSpeed = 0.05f;
	/// <summary>
	/// 版本号
	/// </summary>
	public static string scene_version = "v1.3";
	/// <summary>
	/// 控制滚轮速度
	/// </summary>
	public static float scrollSpeed = 5f;
	/// <summary>
	/// min和max视野
	/// </summary>
	public static float fieldOfViewMin = 10f;
	/// <summary>
	/// Together with fieldOfViewMin, this bounds the camera field of view to the range from 10 to
	/// 140 degrees.
	/// </summary>
	public static float fieldOfViewMax = 140f;
    /// <summary>
    /// 散货中加载物体的md5列表
    /// </summary>
    public static List<string> HomeMD5List;

    //////////////////////////////////
    public static string info = string.Empty;
	#endregion
	//////////////////////////////////////////
    #region XML数据处理
    public static XMLManager xmlManager;
    /// <summary>
    /// Lists the unit axes in X, Y, Z order. The entries of asixIndex line up with these by
    /// position.
    /// </summary>
    public static Vector3[] asix = new Vector3[] { Vector3.right, Vector3.up, Vector3.forward };
    /// <summary>
    /// Each index pairs with the axis at the same position in asix, so the two arrays must stay the
    /// same length.
    /// </summary>
    public static int[] asixIndex = { 9, 10, 11 };
    /// <summary>
    /// 浮点数据精度
    /// </summary>
    public static string floatPrecision = "f6";
    /// <summary>
    /// 物体材质属性
    /// </summary>
    public static List<string[]> matAttributeNames;

    /// <summary>
    /// Stays null until something assigns it, so lookups need an initialised dictionary.
    /// </summary>
    public static Dictionary<string, string> shaderList;
    #endregion
	//////////////////////////////////////////////
	#region 数据大小参数
	/// <summary>
	/// 接受从散货场景下载的光照贴图
	/// </summary>
	public static string lightmap1, lightmap2, lightmapA, lightmapB;
	/// <summary>
	/// 方向光照模式
	/// </summary>
	public static LightmapsMode lightmapsMode;
	/// <summary>
	/// 赋值给环境组件的纹理
	/// </summary>
	public static string cubemapChannel = "_Cube";
	/// <summary>
	/// 分享给大场景截图贴图
	/// </summary>
	public static Cubemap shareCubemap;
	/// <summary>
	/// 对象自身的移动速度
	/// </summary>
	public static float object_TranslateSpeed = 0.2f;
	/// <summary>
	/// 对象自身自旋转速度
	/// </summary>
	public static float object_RotateSpeed = 10;
	/// <summary>
	/// 对象在墙体上移动速度
	/// </summary>
	public static float object_speed;
    /// <summary>
    /// 独立场景所有光照存储
    /// </summary>
    public static List<Light> environmentLights;
    /// <summary>
    /// 返回数据
    /// 1-成功 0-失败
    /// </summary>
    public static string batchReturnInfo = string.Empty;
    /// <summary>
    /// 制作截图的宽度
    /// </summary>
    public static int snapshotWidth = Screen.width;
    /// <summary>
    /// 事件应用
    /// </summary>
    public static Event guiEvent;
    /// <summary>
    /// 材质种类
    /// </summary>
    public static Dictionary<string, List<string>> vrayMaterials;
    /// <summary>
    /// 整个户型面积
    /// </summary>
    public static float homeArea;

    #endregion
	///////////////
	#region 截图，光线追踪设置
	#region 精度组件
    public static string[] quality_static = new string[] { "320x240", "640x480", "800x600", "1024x768" };

    /// <summary>
    /// Panorama sizes are listed height-first relative to the static sizes, with a 3:4 aspect
    /// ratio, for example 300x400.
    /// </summary>
    public static string[] quality_pano = new string[] { "150x200", "300x400", "900x1200", "3000x4000" };

    /// <summary>
    /// Video sizes use a 4:3 aspect ratio, for example 640x480.
    /// </summary>
    public static string[] quality_vidio = new string[] { "160x120", "320x240", "640x480", "800x600" };

    /// <summary>
    /// Hold the chosen entries from the quality arrays above. They are null until a selection is
    /// made.
    /// </summary>
    public static string selStaticQuality, selPanoQuality, selVidioQuality;
    #endregion
	#endregion
    #region 数据处理
    /// <summary>
    /// Shared manager references. They are null until assigned at startup.
    /// </summary>
    public static LocalFilesController lfc;
    public static AutoUpdateManager aUpdate;
    public static SQLiteManager sqlite;
    /// <summary>
    /// The SQLite file name and the table names used by sqlite.
    /// </summary>
    public static string sqlDatabase = "ClientDatabase.db3";
    public static string[] sqlTables = { "T_MainUpgrade", "T_HelpUpgrade", "T_UserInfo" };
    public static string sqlPassword = "SQLITE_PASSWORD_PLACEHOLDER";
    #endregion
	///////////////
	#region 材质替换接口

    public static HomeMaterialModifer commHMModifer;

    #endregion
	////////////////
	#region 多建筑管理
	/// <summary>
	/// 地图提显控制标志
	/// </summary>
	public static int curBuildLayer;
	/// <summary>
	/// 表示的楼层名称
	/// </summary>
	public static string[] layerNumers = { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" };
	/// <summary>
	/// 构建的楼层最大值
	/// </summary>
	public static int layerLimit = 10;
	/// <summary>
	/// 楼层高度
	/// </summary>
	public static List<float> layerHeights;
	/// <summary>
	/// 楼层最小预设高度
	/// </summary>
	public static float minLayerHeight = 2.2f;
	/// <summary>
	/// 楼层最大预设高度
	/// </summary>
	public static float maxLayerHeight = 5.5f;
	/// <summary>
	/// 默认楼层高度
	/// </summary>
	public static float defaultLayerHeight = 2.8f;
	/// <summary>
	/// 当前户型已有楼层数
	/// </summary>
	public static int totalBuilder;
	#endregion
	////////////////
	#region 天花板相关
	public static float ceilingHolesThickness = 0.02f;
	/// <summary>
	/// 对材质进行排错，保证随机性
	/// </summary>
	public static float[] staggeredRange = { 0, 150 };
	#endregion
	////////////////////////////////
	#region DIY3dCommunication
	/// <summary>
	/// 默认标签数据
	/// </summary>
	public static string[] labelTexts = new string[]{
		"客厅",
		"主卧室",
		"餐厅",
		"厨房",
		"客房",
		"儿童房",
		"保姆房",
		"书房",
		"玻璃房",
		"洗手间",
		"浴室",
		"阳台"
	};
	/// <summary>
	/// 显示文字标签
	/// </summary>
	public static bool showLabel = true;

	#endregion
	////////////////////////////////////
	#region 零件信息
	/// <summary>
	/// 零件信息
	/// </summary>
	public static Dictionary<string, BuyData> realBuy;
	#endregion
	////////////////////////////////////
	#region 软件升级提示
	/// <summary>
	/// 检查是否需要升级
	/// </summary>
	public static bool isCheckUpgrade = true;
	#endregion
	////////////////////////////////////
	#region 皮肤数据
	/// <summary>
	/// 主界面logo地址
	/// </summary>
	public static string logo;
	/// <summary>
	/// 帮助界面logo地址
	/// </summary>
	public static string aboutLogo;
	/// <summary>
	/// 登录界面背景图片地址
	/// </summary>
	public static string loginBg;
	/// <summary>
	/// 登录注册界面背景图片地址
	/// </summary>
	public static string registerBg;
	/// <summary>
	/// 退出提示界面背景图片地址
	/// </summary>
	public static string quitAppBg;
	/// <summary>
	/// 会话过期提示
	/// </summary>
	public static string timeout;
	/// <summary>
	/// 退出按钮
	/// </summary>
	public static string exitButton;
	#endregion
	///////////////////////////////////
    #region 户型模型默认值配置函数
    public static string GetRenderTypes(RenderTypes rts)
    {
        // Builds a string by concatenating the names of the set flags in a fixed order, with no
        // separator. For example, StaticFrame|Panorama gives "StaticFramePanorama", and zero gives
        // an empty string.
        string rt = string.Empty;

        // The order of these lines fixes the order of names in the output. ParseRenderTypes does
        // not depend on that order.
        rt += (((int)rts) & ((int)RenderTypes.StaticFrame)) == 0 ? string.Empty : RenderTypes.StaticFrame.ToString();
        rt += (((int)rts) & ((int)RenderTypes.Animation)) == 0 ? string.Empty : RenderTypes.Animation.ToString();
        rt += (((int)rts) & ((int)RenderTypes.Panorama)) == 0 ? string.Empty : RenderTypes.Panorama.ToString();
        rt += (((int)rts) & ((int)RenderTypes.Stereo)) == 0 ? string.Empty : RenderTypes.Stereo.ToString();

        return rt;
    }

    /// <summary>
    /// Reverses GetRenderTypes by looking for each flag name as a substring. Any other text is
    /// ignored, and an empty string gives zero. A null string throws.
    /// </summary>
    public static RenderTypes ParseRenderTypes(string s)
    {
        RenderTypes rt = 0;

        // Matching uses the default culture-sensitive IndexOf and is case-sensitive. A name
        // embedded in a longer word still counts as a match.
        if (s.IndexOf("StaticFrame") >= 0)
        {
            rt |= RenderTypes.StaticFrame;
        }
        if (s.IndexOf("Animation") >= 0)
        {
            rt |= RenderTypes.Animation;
        }
        if (s.IndexOf("Panorama") >= 0)
        {
            rt |= RenderTypes.Panorama;
        }
        if (s.IndexOf("Stereo") >= 0)
        {
            rt |= RenderTypes.Stereo;
        }

        return rt;
    }

    #endregion
}
