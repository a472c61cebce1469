/*
 * Defines four password strength levels and checks passwords against them. CheckPassword scans the
 * password once, noting whether it contains any letter, any digit and any other character. It then
 * applies the length and character-class rules of the requested level; the one-argument form uses
 * the level read from the PasswordType setting. GetValidString returns the matching message for
 * each level.
 */
using ICSharpCode.Core;

namespace TORTAVIA.NetView.AddIn
{
    /// <summary>
    /// 密码强度要求。
    /// </summary>
    public enum PasswordType
    {
        /// <summary>不限</summary>
        None = 0,
        /// <summary>至少 6 位</summary>
        Simple = 1,
        /// <summary>至少 6 位，含字母和数字</summary>
        Normal = 2,
        /// <summary>至少 8 位，含字母、数字和其它字符</summary>
        Strong = 3
    }

    /// <summary>
    /// 密码规则：按全局设置 "PasswordType" 的要求检查密码。
    /// </summary>
    public static class PassWordService
    {
        /// <summary>
        /// 当前要求的密码强度，缺省为不限。
        /// </summary>
        public static PasswordType PasswordType
        {
            // The setting is stored as an int and cast back without a range check. A value outside
            // 0–3 therefore takes the default branches of CheckPassword and GetValidString, as
            // None does.
            get { return (PasswordType)PropertyService.Get<int>("PasswordType", (int)PasswordType.None); }
        }

        /// <summary>
        /// 密码是否满足当前的要求。
        /// </summary>
        public static bool CheckPassword(string password)
        {
            return CheckPassword(password, PasswordType);
        }

        public static bool CheckPassword(string password, PasswordType type)
        {
            if (password == null)
            {
                // Null is treated as empty, so it passes None and fails every other level.
                password = string.Empty;
            }
            bool letter = false;
            bool digit = false;
            bool other = false;
            foreach (char c in password)
            {
                // char.IsLetter accepts letters of any script, not only A–Z. Spaces, punctuation
                // and symbols all fall through to other.
                if (char.IsLetter(c))
                {
                    letter = true;
                }
                else if (char.IsDigit(c))
                {
                    digit = true;
                }
                else
                {
                    other = true;
                }
            }
            // Example: abc123 is six characters with letters and digits, so it passes Simple and
            // Normal. It fails Strong, which also needs eight characters and an other character,
            // as abc123!x has.
            switch (type)
            {
                case PasswordType.Simple:
                    return password.Length >= 6;
                case PasswordType.Normal:
                    return password.Length >= 6 && letter && digit;
                case PasswordType.Strong:
                    return password.Length >= 8 && letter && digit && other;
                default:
                    return true;
            }
        }

        /// <summary>
        /// 对密码要求的说明。
        /// </summary>
        public static string GetValidString(PasswordType type)
        {
            switch (type)
            {
                case PasswordType.Simple:
                    return "密码至少需要 6 位。";
                case PasswordType.Normal:
                    return "密码至少需要 6 位，并且同时包含字母和数字。";
                case PasswordType.Strong:
                    return "密码至少需要 8 位，并且同时包含字母、数字和其它字符。";
                default:
                    return "密码没有要求。";
            }
        }
    }
}
