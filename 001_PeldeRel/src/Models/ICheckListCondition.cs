using PeldeRel.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeldeRel.Models
{
    /// <summary>
    /// 入金・出金チェックリストの検索条件（兼 一覧の行）の共通項目
    /// </summary>
    public interface ICheckListCondition : INotifyPropertyChanged
    {
        /// <summary>
        /// 対象年月
        /// </summary>
        DateTime? target_ym { get; set; }

        /// <summary>
        /// 継続取引
        /// </summary>
        bool IsContinuation { get; set; }

        /// <summary>
        /// 取引先種別
        /// </summary>
        SupplierRelatedEnum.Type supplier_type { get; }

        /// <summary>
        /// 検索できる条件か
        /// </summary>
        bool IsRegistValid();

        /// <summary>
        /// 入力チェック（エラーメッセージの一覧）
        /// </summary>
        List<string> RegistValid();
    }
}
