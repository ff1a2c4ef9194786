/*
 * Provides the configuration and server-side checks for a Vue-driven product SKU table that has
 * one spec dimension, Color, and seven editable columns per SKU row. Rows arrive as a JSON string.
 * GetValue parses them, GetSpecData rebuilds the spec options from the rows' spec keys, and Verify
 * checks each row against the Tbody rules in SkuTableConfig and against SpecLength. Upload stores
 * an image sent from the table's upload column.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Lanravia.Models;
using Lanravia.Enum;

namespace Lanravia
{
	 public class ProductSkuTableVueController: UIContextBase.ISkuTableVueHelper
	 {
	 		 #region 获取上传图片的Url
	 		 /// <summary>
	 		 /// Returns the route template and action name; the literal {SysPath} placeholder is
	 		 /// left in the string and not replaced here.
	 		 /// </summary>
	 		 public override  (string url,string name) UploadUrl()
			 {
			 	 return ("selectapi/{SysPath}Upload","Upload");
			 }
			 #endregion
			 #region 上传图片
			 [HttpPost]
			 [ApiAdminValidate("",false)]
			 public override ResultModel Upload( long webId)
			 {
				 // Takes the file posted under the form field "Filedata" in the current HTTP
				 // request and hands it to UploadHelper as a file upload.
				 return UploadHelper.JqueryUploaderUpload(System.Web.HttpContext.Current.Request.Files["Filedata"],UploadType.File,false);
			 }
			 #endregion
		 #region 获取当前控件规格名称包括英文键与中文值
		 public override Dictionary<string,string> CreatSpecList()
		 {
			 // The key is what each row's Keys entries must match in GetSpecData; the value is the
			 // display title.
			 return new Dictionary<string,string>(){ {"Color","颜色"} };
		 }
		 #endregion
		 #region 获取已有规格数据
		 public override IList<UIContextBase.SpecDataVueModel> GetSpecData(List<SkuTableVueModel> values=null)
		 {
			 List<UIContextBase.SpecDataVueModel> list=new List<UIContextBase.SpecDataVueModel>();
			 // 1.加载所有规格
			 foreach(KeyValuePair<string,string> _item in CreatSpecList()??new Dictionary<string,string>())
			 {
				  // Every spec starts with an empty Values list, so the editor still gets each
				  // spec when no rows exist.
				  list.Add(new UIContextBase.SpecDataVueModel(){Key=_item.Key,Title=_item.Value,Values=new List<UIContextBase.SpecDataVueModel.SpecDataVueItemModel>()});
			 }
			 // 2.叠加已有规格值;
			 if(values!=null && values.Any())
			 {
				 foreach(SkuTableVueModel _modelValue in values)
				 {
					  foreach(KeyValuePair<string,string> keyValue in _modelValue.Keys)
					  {
						  // Row keys not in CreatSpecList find no spec and are ignored.
						  UIContextBase.SpecDataVueModel spec=list.FirstOrDefault(x=>x.Key==keyValue.Key);
						  // Each value is added only once; for example, three rows with Color
						  // "Red", "Red", "Blue" give two values.
						  if(spec!=null && spec.Values.FirstOrDefault(v=>v.Value==keyValue.Value)==null)
						  {
						  		// Values taken from existing rows come back already checked, which
						  		// restores the previous selection in the editor.
						  		spec.Values.Add(new UIContextBase.SpecDataVueModel.SpecDataVueItemModel(){Value=keyValue.Value,Checked=true});
						  }
					  }
				 }
			 }
			 return list;
		 }
		 #endregion
		 #region 初始化自定义列表VUE配置
		 /// <summary>
		 /// Thead defines the header columns; Verify reads only Tbody, so validation changes belong
		 /// in the Tbody entries.
		 /// </summary>
		 public override UIContextBase.SkuTableVueConfig SkuTableConfig { get; protected set; } = new UIContextBase.SkuTableVueConfig()
		 {
		 	 Thead=new List<UIContextBase.SkuTableVueConfig.SkuTableThead>(){
				 new UIContextBase.SkuTableVueConfig.SkuTableThead<SkuTableVueModel>(m=>m.Image,"图片",false),
				 new UIContextBase.SkuTableVueConfig.SkuTableThead<SkuTableVueModel>(m=>m.Sku,"Sku",true),
				 new UIContextBase.SkuTableVueConfig.SkuTableThead<SkuTableVueModel>(m=>m.Price,"销售价(美元)",true),
				 new UIContextBase.SkuTableVueConfig.SkuTableThead<SkuTableVueModel>(m=>m.MarketPrice,"市场价(美元)",true),
				 new UIContextBase.SkuTableVueConfig.SkuTableThead<SkuTableVueModel>(m=>m.Weight,"重量(Kg)",true),
				 new UIContextBase.SkuTableVueConfig.SkuTableThead<SkuTableVueModel>(m=>m.Stock,"库存",true),
				 new UIContextBase.SkuTableVueConfig.SkuTableThead<SkuTableVueModel>(m=>m.Status,"状态",true),
			 },//表头
			 Tbody=new List<UIContextBase.SkuTableVueConfig.SkuTableTbody>(){
				 new UIContextBase.SkuTableVueConfig.SkuTableTbody<SkuTableVueModel>(m=>m.Image,new List<UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify>(){ UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.NotEmpty },new ImageCropOption(){Width=400,Height=400,Scale=true},"请上传Sku图片",200,UIContextBase.SkuTableVueConfig.SkuTableTbodyType.Upload),
				 new UIContextBase.SkuTableVueConfig.SkuTableTbody<SkuTableVueModel>(m=>m.Sku,"",new List<UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify>(){ UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.NotEmpty, UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.DataRepeat},"请输入每个规格的Sku",50,UIContextBase.SkuTableVueConfig.SkuTableTbodyType.Text),
				 new UIContextBase.SkuTableVueConfig.SkuTableTbody<SkuTableVueModel>(m=>m.Price,"",new List<UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify>(){ UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.NotEmpty, UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.Number},"销售价不能为空",12,UIContextBase.SkuTableVueConfig.SkuTableTbodyType.Currency),
				 new UIContextBase.SkuTableVueConfig.SkuTableTbody<SkuTableVueModel>(m=>m.MarketPrice,"",new List<UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify>(){ UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.NotEmpty, UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.Number},"市场价不能为空",12,UIContextBase.SkuTableVueConfig.SkuTableTbodyType.Currency),
				 new UIContextBase.SkuTableVueConfig.SkuTableTbody<SkuTableVueModel>(m=>m.Weight,"",new List<UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify>(){ UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.NotEmpty, UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.Number},"重量不能为空",12,UIContextBase.SkuTableVueConfig.SkuTableTbodyType.Currency),
				 new UIContextBase.SkuTableVueConfig.SkuTableTbody<SkuTableVueModel>(m=>m.Stock,"",new List<UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify>(){ UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.NotEmpty, UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.Number},"库存不能为空",12,UIContextBase.SkuTableVueConfig.SkuTableTbodyType.Number),
				 new UIContextBase.SkuTableVueConfig.SkuTableTbody<SkuTableVueModel>(m=>m.Status,true,new List<UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify>(){ UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.NotEmpty},"请选择Sku状态",UIContextBase.SkuTableVueConfig.SkuTableTbodyType.SwitchOption),
			 }//表体
		 };
		 #endregion
		 #region 获取配置值
		 public override List<SkuTableVueModel> GetValue( string value)
		 {
			return ConvertValue(value);
		 }
		 public static List<SkuTableVueModel> ConvertValue( string value)
		 {
			 try
			 {
			     // Any parse failure returns null instead of throwing; Verify then rejects null.
			     return JsonHelper.StringToJson<List<SkuTableVueModel>>(value);
			 }catch { return null; }
		 }
		 #endregion
		 #region 校验值
		 public override bool Verify(List<SkuTableVueModel> data)
		 {
		    // The flag only ever moves from true to false, and every rule on every row is still
		    // checked after a failure.
		    bool verify=true;
			if(data==null)
			{
				verify=false;
			}
			else
			{
				foreach(SkuTableVueModel item in data)
				{
					 // 1.验证属性列
					 foreach(var verifyRule in  SkuTableConfig?.Tbody ?? new List<UIContextBase.SkuTableVueConfig.SkuTableTbody>())
					 {
						 // Reads the row's value for the rule's field, which may be null.
						 object value=item.Get(verifyRule.field);
						 verifyRule.verify?.ForEach(optionVerify=>{
							 if(optionVerify==UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.NotEmpty)
							 {
							 	// Null, empty and whitespace-only values all fail NotEmpty.
							 	if(string.IsNullOrWhiteSpace(value?.ToString()??""))
							 	{
							 		 verify=false;
							 	}
							 }
							 if(optionVerify==UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.Number)
							 {
							 	try
							 	{
							 		// Uses decimal.Parse under the current culture: "12.5" passes,
							 		// while "abc" or an empty value throws and fails the check.
							 		decimal.Parse(value?.ToString()??"");
							 	}catch{verify=false;}
							 }
							 if(optionVerify==UIContextBase.SkuTableVueConfig.SkuTableTbodyVerify.DataRepeat)
							 {
							 	// The count includes the row itself, so two rows with Sku "A1"
							 	// each give 2 and fail.
							 	if(data.FindAll(x=>object.Equals(x.Get(verifyRule.field),value)).Count>1)
							 	{
							 		 verify=false;
							 	}
							 }
						 });
						 // A maxlength of zero or less turns off the length check for that column.
						 if(verifyRule.maxlength>0)
						 {
							 if((value?.ToString()??"").Length>verifyRule.maxlength)
						 	 {
						 		 verify=false;
						 	 }
						 }
					 }
					 // 2.验证规格列
					 if(item.Keys==null ||item.Keys.Count==0)
					 {
						 verify=false;
					 }
					 else
					 {
						 // Each spec value must be non-blank and no longer than SpecLength, or the
						 // whole data set fails.
						 foreach(KeyValuePair<string,string> _spec in item.Keys)
						 {
							 if(string.IsNullOrWhiteSpace(_spec.Value) || _spec.Value.Length>SpecLength)
							 {
								 verify=false;
							 }
						 }
					 }
				}
			}
		    return verify;
		 }
		 #endregion
	 }
}
