/*
 * Manages the single shop configuration record. It reads that record through a cache, builds the
 * admin form validator for it, formats prices with the configured currency symbol, and saves
 * edits. GetConfigByCache tries the cache first, then the first stored row, then built-in
 * defaults. Update validates against GetFormValidator("1"). It inserts the first record or merges
 * the form fields into the existing one, then clears every cache entry whose key starts with the
 * Command prefix so the next read reloads.
 */
using System.Collections.Generic;
using System.Linq;
using Lanravia.Enum;

namespace Lanravia
{
    #region ShopConfig操作
    public class ShopConfigManager
    {
		 /// <summary>
		 /// Serves as both the cache-key prefix and the tag passed to ResultModel.
		 /// </summary>
		 static string Command="ShopConfig";
		 #region 获取缓存
		 public static ShopConfig GetConfigByCache()
		 {
		     // The cache key is "ShopConfig_Cache_", which the RemoveCache prefix "ShopConfig_"
		     // also matches.
		     ShopConfig model =  CacheHelper.Get(Command+"_Cache_") as ShopConfig;
		     if(model==null)
		     {
		         model=GetModelbyAsc();
		         // Only a stored record is cached; when none exists, every call queries storage
		         // again.
		         if(model!=null)
				 {
				     CacheHelper.Set(Command+"_Cache_",model);
				 }
		     }
		     if(model==null)
		     {
		         // These defaults are returned but never saved or cached; fields not set here keep
		         // their type defaults.
		         model=new ShopConfig(){
		             IsBill=false,//是否可以提供寄送帐单
		             IsBillMustWithShip=true,//寄送帐单的地址是否与寄送商品一致
		             IsLoginBuy=true,//是否登录才可购买
		             IsRate=false, //订单收货后允许用户评价
		             MaxAddress=10,//每个会员最多创建地址数量
		         };
		     }
		     return model.Clone<ShopConfig>();
		 }
		 #endregion
		 #region 获取表单验证器
		 public static UIContextBase.FormValidator GetFormValidator(string groupName)
         {
             // The group name is passed through unchanged; Update builds the validator with group
             // "1" both for checking and for choosing which fields to merge.
             return UIContextBase
                 .SimpleFormValidator("基本设置", "ShopConfigManager_GetBaseUpdate")
                 .SetGroup(groupName)
                 .AddFormValidatorItem(op=>{
                     op.Creat("顶部提示","TopTips",DoNetControl.TextArea)
                         .SetDefaultValue("")//设置默认值
                         .SetOnShow("请输入顶部提示", "请输入顶部提示", "")
                         .SetInputValidator(new InputValidator(FormValidType.Default,"0",long.MaxValue.ToString(), "顶部提示请输入" + long.MaxValue.ToString() + "字符以内"));
                 })
                 .AddFormValidatorItem(op=>{
                     op.Creat("货币单位","CurrencySymbol",DoNetControl.Select)
                         .SetDefaultValue("")//设置默认值
                         .SetParam(GetCurrencyList().ToDictionary(x=>x.Key,x=>x.Value.name))
                         .SetOnShow( "请选择货币单位", "请选择货币单位", "请选择货币单位")
                         .SetInputValidator(new InputValidator(FormValidType.Default,"1",long.MaxValue.ToString(), "请选择货币单位"));
                 })
                 .AddFormValidatorItem(op=>{
                     op.Creat("单产品购买数量","MaxShopNumber",DoNetControl.NumberTxt)
                         .SetDefaultValue("")//设置默认值
                         .SetOnShow("请输入允许每个用户购物车中单产品购买数量，数量太大总价超出无法支付", "请输入允许每个用户购物车中单产品购买数量", "请输入允许每个用户购物车中单产品购买数量")
                         .SetInputValidator(new InputValidator(FormValidType.Number,"0", "99999", "单产品购买数量请输入0-99999之间的数字"));
                 })
                 .AddFormValidatorItem(op=>{
                     op.Creat("收货地址数量","MaxAddress",DoNetControl.NumberTxt)
                         .SetDefaultValue("")//设置默认值
                         .SetOnShow("请输入允许每个用户创建的收货地址数量", "请输入允许每个用户创建的收货地址数量", "请输入允许每个用户创建的收货地址数量")
                         .SetInputValidator(new InputValidator(FormValidType.Number,"0", "9999", "收货地址数量请输入0-9999之间的数字"));
                 })
                 .AddFormValidatorItem(op=>{
                     // Switch items like this one set no InputValidator, only a default and show
                     // text.
                     op.Creat("登录才可购买","IsLoginBuy",DoNetControl.Switch)
                         .SetDefaultValue("")//设置默认值
                         .SetOnShow("登录才可购买|不登录也可购买", "请选择是否登录才可购买","");
                 })
                 .AddFormValidatorItem(op=>{
                     op.Creat("可以提供帐单","IsBill",DoNetControl.Switch)
                         .SetDefaultValue("")//设置默认值
                         .SetOnShow("提供寄送帐单|不提供账单", "请选择是否提供寄送帐单","");
                 })
                 .AddFormValidatorItem(op=>{
                     op.Creat("商品/帐单同地址","IsBillMustWithShip",DoNetControl.Switch)
                         .SetDefaultValue("")//设置默认值
                         .SetOnShow("必须相同|允许不相同", "请选择寄送帐单地址是否与商品收货地址必须一致","");
                 })
                 .AddFormValidatorItem(op=>{
                     // The range starts at 0 because the prompt defines 0 as turning off
                     // auto-close.
                     op.Creat("未支付关闭(分钟)","AutoClose",DoNetControl.NumberTxt)
                         .SetDefaultValue("")//设置默认值
                         .SetOnShow("请输入订单超时未支付自动关闭的时间(分钟),0则不自动关闭", "请输入订单超时未支付自动关闭的时间(分钟),0则不自动关闭", "请输入订单超时未支付自动关闭的时间(分钟),0则不自动关闭")
                         .SetInputValidator(new InputValidator(FormValidType.Number,"0", "99999999", "未支付关闭(分钟)请输入0-99999999之间的数字"));
                 })
                 .AddFormValidatorItem(op=>{
                     op.Creat("自动收货(天)","AutoReceiptDay",DoNetControl.NumberTxt)
                         .SetDefaultValue("")//设置默认值
                         .SetOnShow("请输入订单发货后超时未确认收货的时间(天),0则不自动确认", "请输入订单发货后超时未确认收货的时间(天),0则不自动确认", "请输入订单发货后超时未确认收货的时间(天),0则不自动确认")
                         .SetInputValidator(new InputValidator(FormValidType.Number,"0", "99999999", "自动确认收货(天)请输入0-99999999之间的数字"));
                 })
                 .AddFormValidatorItem(op=>{
                     op.Creat("允许评价","IsRate",DoNetControl.Switch)
                         .SetDefaultValue("")//设置默认值
                         .SetOnShow("允许评价|不允许评价", "请选择是否允许评价","");
                 })
                 .AddFormValidatorItem(op=>{
                     op.Creat("评价图片数量","RateImageCount",DoNetControl.NumberTxt)
                         .SetDefaultValue("")//设置默认值
                         .SetOnShow("请输入评价时可上传图片数量,0不允许上传", "请输入评价时可上传图片数量,0不允许上传", "请输入评价时可上传图片数量,0不允许上传")
                         .SetInputValidator(new InputValidator(FormValidType.Number,"0", "99999999", "评价图片数量请输入0-999之间的数字"));
                 })
                 .AddFormValidatorItem(op=>{
                     op.Creat("进行评价(天)","RateDay",DoNetControl.NumberTxt)
                         .SetDefaultValue("")//设置默认值
                         .SetOnShow("请输入订单收货后允许提交评价的时间(天),0则不限制时间", "请输入订单收货后允许提交评价的时间(天),0则不限制时间", "请输入订单收货后允许提交评价的时间(天),0则不限制时间")
                         .SetInputValidator(new InputValidator(FormValidType.Number,"0", "99999999", "评价时间(天)请输入0-99999999之间的数字"));
                 })
                 .AddFormValidatorItem(op=>{
                     op.Creat("申请售后(天)","AutoAfterSale",DoNetControl.NumberTxt)
                         .SetDefaultValue("")//设置默认值
                         .SetOnShow("请输入订单收货货后允许提交售后的时间(天),0则不允许申请", "请输入订单收货货后允许提交售后的时间(天),0则不允许申请", "请输入订单收货货后允许提交售后的时间(天),0则不允许申请")
                         .SetInputValidator(new InputValidator(FormValidType.Number,"0", "99999999", "申请售后时间(天)请输入0-99999999之间的数字"));
                 })
                 .AddFormValidatorItem(op=>{
                     op.Creat("运输和退款","ShippingAndReturns",DoNetControl.TextArea)
                         .SetDefaultValue("")//设置默认值
                         .SetOnShow("请输入运输和退款", "请输入运输和退款", "")
                         .SetInputValidator(new InputValidator(FormValidType.Default,"0",long.MaxValue.ToString(), "运输和退款请输入" + long.MaxValue.ToString() + "字符以内"));
                 })
                 .AddFormValidatorItem(op=>{
                     op.Creat("支付说明","Payment",DoNetControl.TextArea)
                         .SetDefaultValue("")//设置默认值
                         .SetOnShow("请输入支付说明", "请输入支付说明", "")
                         .SetInputValidator(new InputValidator(FormValidType.Default,"0",long.MaxValue.ToString(), "支付说明请输入" + long.MaxValue.ToString() + "字符以内"));
                 });
         }
         #endregion
         #region 获取货币信息
         public static Dictionary<string,(string name,string symbol)> GetCurrencyList()
         {
             // The only currency defined is USD; adding an entry here also adds it to the
             // CurrencySymbol select.
             return new Dictionary<string,(string,string)>()
             {
                 {"USD",("USD-$","$")}
             };
         }
         public static string DisplayCurrency(string str)
         {
             // With CurrencySymbol "USD", "9.99" becomes "$9.99". A code missing from the list
             // gives the default tuple, so only str is returned.
             return GetCurrencyList().GetValueOrDefault(GetConfigByCache().CurrencySymbol).symbol+""+str;
         }
         #endregion
		 #region 保存ShopConfig信息
		 public static ResultModel Update (ShopConfig model)
		 {
		     ResultModel result = new ResultModel(Command);
		     // A null model fails with code 1000 before any validation.
		     if(model==null)
		     {
		         result.Set(false,1000, "获取信息失败！");
		     }else{
                 // The validator's result replaces the initial result, so a failed check is
                 // returned as Check produced it.
                 result = GetFormValidator("1").Check(model);
                 if (result.success)
                 {
                    // Resets the result to the Command tag before the save outcome is set on it.
                    result.Set(Command);
					ShopConfig modelOld = GetModelbyAsc();
					if(modelOld==null)
					{
					    // On a first insert, the last-change time and IP are copied from the add
					    // values, so all four fields match.
					    model.AddTime=TimeHelper.Now;
                        model.AddIp=IPUrlHelper.GetIP();
                        model.LastTime=model.AddTime;
                        model.LastIp=model.AddIp;
						model.ID=DAL.ShopConfigServices.Insert(model);
						// A non-positive ID from Insert counts as failure (1003), and the cache is
						// left as it was.
						if(model.ID>0)
						{
						    RemoveCache();
						    result.Set(true,1002, "操作成功！",model);
						}else{
						    result.Set(false,1003, "操作失败！");
						}
					}else{
					    // modelOld, not the submitted model, is what gets saved, so the
					    // validator's item list decides which submitted fields carry over.
					    UI.SetChangeValue(modelOld, model, GetFormValidator("1").GetFormValidatorItemArray());
					    modelOld.LastTime=TimeHelper.Now;
                        modelOld.LastIp=IPUrlHelper.GetIP();
						if(DAL.ShopConfigServices.Update(modelOld))
						{
						    // Clearing the cache only after a successful write makes the next
						    // GetConfigByCache load the new row.
						    RemoveCache();
						    result.Set(true,2001, "操作成功！",modelOld);
						}else{
						    result.Set(false,2002, "操作失败！");
						}
					}
				}
		     }
		     return result;
		 }
		 #endregion
		 #region 移除缓存
		 static void RemoveCache(bool isReset=false)
		 {
		     // Removes every cache key that starts with "ShopConfig_", including the one
		     // GetConfigByCache sets.
		     CacheHelper.RemoveStart($"{Command}_");
		 }
		 #endregion
		 #region 获取实体信息
		 public static ShopConfig GetModelbyId(long ID)
		 {
		     return DAL.ShopConfigServices.GetModelbyId(ID);
		 }
		 public static ShopConfig GetModelbyAsc()
		 {
		     IList<ShopConfig> models=MySystemData.MySystemDataServiceBase<ShopConfig>.GetAllList(1,null,m=>m.ID,false);
		     // Returns the first row of the list fetched with limit 1 and ordered by ID, or null
		     // when the list is null or empty.
		     return (models!=null && models.Count>0)?models[0]:null;
		 }
		 #endregion
	 }
	#endregion
}
