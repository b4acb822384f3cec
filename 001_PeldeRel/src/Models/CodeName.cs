/*
 * Holds an optional id with a code and name. Clear sets Id to null but Code and Name to empty
 * strings, whereas a new instance starts with them null.
 */
namespace PeldeRel.Models
{
    public class CodeName
    {
        /// <summary>ID</summary>
        public int? Id { get; set; } = null;

        /// <summary>コード</summary>
        public string Code { get; set; }

        /// <summary>名称</summary>
        public string Name { get; set; }

        /// <summary>
        /// コード名称を初期化
        /// </summary>
        public void Clear()
        {
            this.Id = null;
            this.Code = string.Empty;
            this.Name = string.Empty;
        }
    }
}
