// 替身：产品库 ToolsLibrary 的业务参数键名（原库不在本仓库），值即发给服务器的参数名。
namespace ToolsLibrary
{
    /// <summary>
    /// 业务消息参数与结果的键名
    /// </summary>
    public static class SystemKey
    {
        public const string Key_SmsCheck_Phone = "PHONE";
        public const string Key_SmsCheck_UserId = "USER_ID";
        public const string Key_SmsCheck_PapersCode = "PAPERS_CODE";
        public const string Key_SmsCheck_Type = "TYPE";
        public const string Key_PasswordMod_UserId = "USER_ID";
        public const string Key_PasswordMod_ValidCode = "VALID_CODE";
        public const string Key_PasswordMod_NewPwd = "NEW_PWD";
        public const string Key_GetBindTel_UserId = "USER_ID";
        public const string Key_GetBindTel_Session = "SESSION_ID";
        public const string Key_GetBindTel_Phone = "PHONE";
        public const string Key_GetBindTel_IfBind = "IF_BIND";
        public const string Key_BindPhone_UserId = "USER_ID";
        public const string Key_BindPhone_Session = "SESSION_ID";
        public const string Key_BindPhone_Phone = "PHONE";
        public const string Key_BindPhone_Validcode = "VALID_CODE";
        public const string Key_UnBindPhone_UserId = "USER_ID";
        public const string Key_UnBindPhone_Validcode = "VALID_CODE";
        public const string Key_SignturnAgreementQuey_UserId = "USER_ID";
        public const string Key_SignturnAgreementQuey_Session = "SESSION_ID";
        public const string Key_SignturnAgreementQuey_Title = "TITLE";
        public const string Key_SignturnAgreementQuey_Content = "CONTENT";
        public const string Key_SignturnAgreementQuey_Action = "ACTION";
        public const string Key_SignturnAgreementQuey_Name = "NAME";
        public const string Key_SignturnAgreement_UserId = "USER_ID";
        public const string Key_SignturnAgreement_Session = "SESSION_ID";
        public const string Key_SignturnAgreement_Action = "ACTION";
        public const string xml_resp_resultlist = "RESULTLIST";
    }
}
