/*
 * Lists screens and report outputs as one flat enum. Member prefixes follow the groups named in
 * the labels: project (C), billing (D), receipts (E), purchasing (F), payments (G), disbursements
 * (H), closing (U), plan versus actual (I), results reports (J), ledgers (K), customers (V),
 * Google Drive (W), schedules (X), masters (Y) and system (Z), with most OUT_ report members in
 * the closing region. No member has an explicit value, so each number is the member's position
 * counted from 0. Inserting, removing or moving a member renumbers every member after it.
 */
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// ViewModel別の遷移先
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ScreenTypes
    {
        /// <summary>
        /// ダッシュボード
        /// </summary>
        [EnumDisplayName("ダッシュボード")]
        B,

        /// <summary>
        /// 案件管理
        /// </summary>
        [EnumDisplayName("案件管理メニュー")]
        C,

        /// <summary>
        /// C_1 is 2 by position (B is 0, C is 1), and C_1_ below is 3; both carry the same label,
        /// so the label alone cannot tell them apart.
        /// </summary>
        [EnumDisplayName("案件：基本情報")]
        C_1,

        /// <summary>
        /// Moving C_1_ above C_1 would swap their numbers 2 and 3 while their labels stay
        /// identical, so any stored number would then name the other member.
        /// </summary>
        [EnumDisplayName("案件：基本情報")]
        C_1_,

        /// <summary>
        /// C_2 (4) carries the general detail label, and C_2_1 to C_2_8 (5 to 12) follow it with
        /// one document kind in parentheses each.
        /// </summary>
        [EnumDisplayName("案件：明細情報")]
        C_2,

        [EnumDisplayName("案件：明細情報（見積書）")]
        C_2_1,

        [EnumDisplayName("案件：明細情報（受注請書）")]
        C_2_2,

        [EnumDisplayName("案件：明細情報（前受金請求書）")]
        C_2_3,

        [EnumDisplayName("案件：明細情報（仮売上請求書）")]
        C_2_4,

        [EnumDisplayName("案件：明細情報（請求書）")]
        C_2_5,

        [EnumDisplayName("案件：明細情報（発注書）")]
        C_2_6,

        [EnumDisplayName("案件：明細情報（原価書１～３）")]
        C_2_7,

        [EnumDisplayName("案件：明細情報（送付状）")]
        C_2_8,

        /// <summary>
        /// C_3 (13) sits between the C_2 detail group and the C_4 and C_5 group that starts at 14.
        /// </summary>
        [EnumDisplayName("案件一覧")]
        C_3,

        [EnumDisplayName("案件詳細：基本情報")]
        C_4,

        /// <summary>
        /// C_5_1 to C_5_8 (15 to 22) repeat the document kinds of C_2_1 to C_2_8 in the same order,
        /// with the label prefix 案件詳細 instead of 案件.
        /// </summary>
        [EnumDisplayName("案件詳細：明細情報（見積書）")]
        C_5_1,

        [EnumDisplayName("案件詳細：明細情報（受注請書）")]
        C_5_2,

        [EnumDisplayName("案件詳細：明細情報（前受金請求書）")]
        C_5_3,

        [EnumDisplayName("案件詳細：明細情報（仮売上請求書）")]
        C_5_4,

        [EnumDisplayName("案件詳細：明細情報（請求書）")]
        C_5_5,

        [EnumDisplayName("案件詳細：明細情報（発注書）")]
        C_5_6,

        [EnumDisplayName("案件詳細：明細情報（原価１～３）")]
        C_5_7,

        [EnumDisplayName("案件詳細：明細情報（送付状）")]
        C_5_8,

        /// <summary>
        /// 請求管理
        /// </summary>
        [EnumDisplayName("請求管理メニュー")]
        D,

        /// <summary>
        /// D_1 (24) chooses the billing process; D_2_1 to D_2_4 (25 to 28) are closing and release,
        /// each in a continuing-trade (継続取引) and a one-off (一見) form.
        /// </summary>
        [EnumDisplayName("請求処理を選択")]
        D_1,

        [EnumDisplayName("請求締切（継続取引）")]
        D_2_1,

        [EnumDisplayName("請求締切（一見）")]
        D_2_2,

        [EnumDisplayName("請求解除（継続取引）")]
        D_2_3,

        [EnumDisplayName("請求解除（一見）")]
        D_2_4,

        [EnumDisplayName("発行処理を選択")]
        D_3,

        /// <summary>
        /// D_4_1 (30) and D_5_1 (31) are bulk and individual invoice issue, following the issue
        /// choice D_3 at 29.
        /// </summary>
        [EnumDisplayName("請求書発行（一括）")]
        D_4_1,

        [EnumDisplayName("請求書発行（個別）")]
        D_5_1,

        [EnumDisplayName("請求一覧")]
        D_6_1,

        [EnumDisplayName("請求")]
        D_6_2,

        /// <summary>
        /// 入金管理
        /// </summary>
        [EnumDisplayName("入金管理メニュー")]
        E,

        /// <summary>
        /// No E_1 member is declared, so E_2 directly follows E (34) and gets 35.
        /// </summary>
        [EnumDisplayName("入金方法の選択")]
        E_2,

        [EnumDisplayName("入金伝票入力（一括）")]
        E_3_1,

        [EnumDisplayName("一括入金　入金割振")]
        E_3_2,

        [EnumDisplayName("個別入金　案件一覧")]
        E_4_1,

        [EnumDisplayName("入金伝票入力（個別）")]
        E_4_2,

        [EnumDisplayName("入金伝票一覧")]
        E_5_1,

        [EnumDisplayName("入金詳細")]
        E_5_2,

        /// <summary>
        /// 発注管理
        /// </summary>
        [EnumDisplayName("発注管理メニュー")]
        F,

        /// <summary>
        /// F_1 (43) and F_1_ (44) share one label, like the C_1 and C_1_ pair.
        /// </summary>
        [EnumDisplayName("購買：基本情報")]
        F_1,

        [EnumDisplayName("購買：基本情報")]
        F_1_,

        [EnumDisplayName("購買：明細情報")]
        F_2,

        [EnumDisplayName("購買：明細情報（発注書）")]
        F_2_1,

        [EnumDisplayName("購買：明細情報（仕入書）")]
        F_2_2,

        [EnumDisplayName("購買：明細情報（送付状）")]
        F_2_3,

        [EnumDisplayName("購買一覧")]
        F_3,

        /// <summary>
        /// G (50) begins the payment group, which has the same layout as the D billing group:
        /// closing, release and notice issue, each for both trade kinds.
        /// </summary>
        [EnumDisplayName("支払管理メニュー")]
        G,

        [EnumDisplayName("支払業務の選択")]
        G_1,

        [EnumDisplayName("支払締切（継続取引）")]
        G_2_1,

        [EnumDisplayName("支払締切（一見）")]
        G_2_2,

        [EnumDisplayName("支払解除（継続取引）")]
        G_3_1,

        [EnumDisplayName("支払解除（一見）")]
        G_3_2,

        [EnumDisplayName("支払通知書発行業務の選択")]
        G_4,

        [EnumDisplayName("支払通知書発行（一括）")]
        G_5_1,

        [EnumDisplayName("支払通知書発行（個別）")]
        G_5_2,

        [EnumDisplayName("支払一覧")]
        G_6_1,

        [EnumDisplayName("支払")]
        G_6_2,

        /// <summary>
        /// OUT_G_3 (61) is a report member declared inside the payment group, not in the closing
        /// region, so it takes a number between G_6_2 and H.
        /// </summary>
        [EnumDisplayName("入金チェックリスト")]
        OUT_G_3,

        [EnumDisplayName("出金管理メニュー")]
        H,

        /// <summary>
        /// 出金伝票入力
        /// </summary>
        [EnumDisplayName("出金伝票入力")]
        H_2,

        [EnumDisplayName("出金伝票一覧")]
        H_3_1,

        [EnumDisplayName("出金詳細")]
        H_3_2,

        /// <summary>
        /// 出金一覧表
        /// </summary>
        [EnumDisplayName("出金一覧表")]
        OUT_M_2,

        /// <summary>
        /// OUT_M_3 (67) and OUT_M_2 (66) are reports declared within the H group, so they come
        /// before U (68).
        /// </summary>
        [EnumDisplayName("出金チェックリスト")]
        OUT_M_3,

        [EnumDisplayName("締め処理メニュー")]
        U,

        [EnumDisplayName("確定処理")]
        U_1,

        [EnumDisplayName("売掛業務の選択")]
        U_2,

        [EnumDisplayName("売掛締め処理")]
        U_2_1,

        [EnumDisplayName("売掛締め解除処理")]
        U_2_2,

        [EnumDisplayName("売掛帳票選択")]
        U_2_3,

        /// <summary>
        /// U_2_3_1 (74) and U_3_3_1 (79) both carry the label （帳票出力）, so the label alone does not
        /// show whether the receivable or the payable branch is meant.
        /// </summary>
        [EnumDisplayName("（帳票出力）")]
        U_2_3_1,

        [EnumDisplayName("買掛業務の選択")]
        U_3,

        [EnumDisplayName("買掛締め処理")]
        U_3_1,

        [EnumDisplayName("買掛締め解除処理")]
        U_3_2,

        [EnumDisplayName("買掛帳票選択")]
        U_3_3,

        [EnumDisplayName("（帳票出力）")]
        U_3_3_1,

        [EnumDisplayName("予実管理帳票の選択")]
        I_1,

        [EnumDisplayName("案件受注原価と案件売上原価の比較（案件別）")]
        I_2,

        [EnumDisplayName("案件受注原価と案件売上原価の比較（管理番号別）")]
        I_3,

        [EnumDisplayName("案件受注原価と案件売上原価の比較（物件別）")]
        I_4,

        [EnumDisplayName("案件原価と購買原価の比較（案件別）")]
        I_5,

        [EnumDisplayName("案件原価と購買原価の比較（管理番号別）")]
        I_6,

        /// <summary>
        /// J (86) opens the results reports: J_1_1 to J_1_10 (87 to 96) are sales reports and J_3_1
        /// to J_3_6 (99 to 104) are purchase reports.
        /// </summary>
        [EnumDisplayName("実績管理帳票の選択")]
        J,

        [EnumDisplayName("売上集計表")]
        J_1_1,

        [EnumDisplayName("売上原価集計レポート")]
        J_1_2,

        [EnumDisplayName("売上推移レポート")]
        J_1_3,

        [EnumDisplayName("売上ステータス別集計レポート")]
        J_1_4,

        [EnumDisplayName("売上クロス集計レポート")]
        J_1_5,

        [EnumDisplayName("売上項目別集計レポート")]
        J_1_6,

        [EnumDisplayName("月別売上計画対実績")]
        J_1_7,

        [EnumDisplayName("売上分析表")]
        J_1_8,

        [EnumDisplayName("売上管理表（得意先別）")]
        J_1_9,

        [EnumDisplayName("売上レポート")]
        J_1_10,

        [EnumDisplayName("得意先別案件原価チェックリスト")]
        J_2_1,

        [EnumDisplayName("仕入先別購買別実績原価チェックリスト")]
        J_2_2,

        [EnumDisplayName("仕入集計表")]
        J_3_1,

        [EnumDisplayName("仕入推移レポート")]
        J_3_2,

        [EnumDisplayName("仕入ステータス別集計レポート")]
        J_3_3,

        [EnumDisplayName("仕入クロス集計レポート")]
        J_3_4,

        [EnumDisplayName("仕入項目別集計レポート")]
        J_3_5,

        [EnumDisplayName("仕入レポート")]
        J_3_6,

        /// <summary>
        /// J_4_2_1 to J_4_3_2 (105 to 108) pair sales and purchase reports, daily first and then
        /// monthly.
        /// </summary>
        [EnumDisplayName("売上日報")]
        J_4_2_1,

        [EnumDisplayName("仕入日報")]
        J_4_2_2,

        [EnumDisplayName("売上月報")]
        J_4_3_1,

        [EnumDisplayName("仕入月報")]
        J_4_3_2,

        [EnumDisplayName("台帳の選択")]
        K,

        [EnumDisplayName("得意先元帳")]
        K_1,

        [EnumDisplayName("案件台帳")]
        K_2,

        [EnumDisplayName("案件台帳（詳細）")]
        K_3,

        [EnumDisplayName("顧客台帳")]
        K_4,

        [EnumDisplayName("仕入先元帳")]
        K_5,

        /// <summary>
        /// M_1 and M_4 take the consecutive numbers 115 and 116; the gap in their names leaves no
        /// gap in their values.
        /// </summary>
        [EnumDisplayName("電子保存管理")]
        M_1,

        [EnumDisplayName("メール送信管理")]
        M_4,

        [EnumDisplayName("顧客管理")]
        V,

        [EnumDisplayName("顧客検索")]
        V_1,

        [EnumDisplayName("顧客検索パターン一覧")]
        V_2_1,

        [EnumDisplayName("顧客検索パターン")]
        V_2_2,

        /// <summary>
        /// W (121) to W_2 (123) are the Google Drive screens, and X_1 and X_2 (124, 125) follow
        /// them for schedules.
        /// </summary>
        [EnumDisplayName("Googleドライブ")]
        W,

        [EnumDisplayName("Googleドライブフォルダ内ファイル一覧")]
        W_1,

        [EnumDisplayName("ドライブ")]
        W_2,

        [EnumDisplayName("スケジュール管理")]
        X_1,

        [EnumDisplayName("スケジュール登録")]
        X_2,
        /// <summary>
        /// 情報系マスタ
        /// </summary>

        [EnumDisplayName("自社関連メニュー")]
        Y_1,

        [EnumDisplayName("自社情報")]
        Y_1_1,

        [EnumDisplayName("")]
        Y_1_2,

        /// <summary>
        /// In most Y groups, a list member ending in _1 is followed by a new-registration member
        /// ending in _2 and a member with a trailing underscore labelled with the record name.
        /// </summary>
        [EnumDisplayName("自社担当者一覧")]
        Y_1_2_1,

        /// <summary>
        /// OUT_W_1 (130) is declared between the staff list and its registration screens, so
        /// Y_1_2_2 and Y_1_2_2_ take 131 and 132.
        /// </summary>
        [EnumDisplayName("自社担当者一覧出力")]
        OUT_W_1,

        [EnumDisplayName("自社担当者新規登録")]
        Y_1_2_2,

        [EnumDisplayName("自社担当者")]
        Y_1_2_2_,

        [EnumDisplayName("")]
        Y_1_3,

        [EnumDisplayName("部門一覧")]
        Y_1_3_1,

        [EnumDisplayName("部門新規登録")]
        Y_1_3_2,

        [EnumDisplayName("部門")]
        Y_1_3_2_,

        /// <summary>
        /// Y_1_4 (137) is a single screen with no list or registration members under it.
        /// </summary>
        [EnumDisplayName("目標予算")]
        Y_1_4,

        [EnumDisplayName("")]
        Y_1_5,

        [EnumDisplayName("銀行一覧")]
        Y_1_5_1,

        [EnumDisplayName("銀行新規登録")]
        Y_1_5_2,

        [EnumDisplayName("銀行")]
        Y_1_5_2_,

        [EnumDisplayName("")]
        Y_1_6,

        [EnumDisplayName("消費税率一覧")]
        Y_1_6_1,

        [EnumDisplayName("消費税率新規登録")]
        Y_1_6_2,

        [EnumDisplayName("消費税率")]
        Y_1_6_2_,

        /// <summary>
        /// Y_2 (146) opens the trading-partner masters; Y_2_2 (151) chooses among four opening
        /// balances, two for sales and two for purchasing.
        /// </summary>
        [EnumDisplayName("取引先関連メニュー")]
        Y_2,

        [EnumDisplayName("")]
        Y_2_1,

        [EnumDisplayName("取引先一覧")]
        Y_2_1_1,

        [EnumDisplayName("取引先新規登録")]
        Y_2_1_2,

        [EnumDisplayName("取引先")]
        Y_2_1_2_,

        [EnumDisplayName("設定残高の選択")]
        Y_2_2,

        [EnumDisplayName("初回残高請求額（販売管理用）")]
        Y_2_2_1,

        [EnumDisplayName("初回残高売掛額（販売管理用）")]
        Y_2_2_2,

        [EnumDisplayName("初回残高支払額（購買管理用）")]
        Y_2_2_3,

        [EnumDisplayName("初回残高買掛額（購買管理用）")]
        Y_2_2_4,

        [EnumDisplayName("案件関連メニュー")]
        Y_3,

        [EnumDisplayName("")]
        Y_3_1,

        [EnumDisplayName("物件一覧")]
        Y_3_1_1,

        [EnumDisplayName("物件新規登録")]
        Y_3_1_2,

        [EnumDisplayName("物件")]
        Y_3_1_2_,

        [EnumDisplayName("商品関連メニュー")]
        Y_4,

        [EnumDisplayName("")]
        Y_4_1,

        [EnumDisplayName("商品一覧")]
        Y_4_1_1,

        [EnumDisplayName("商品新規登録")]
        Y_4_1_2,

        [EnumDisplayName("商品")]
        Y_4_1_2_,

        /// <summary>
        /// Y_4_2_1 to Y_4_2_6 (167 to 172) alternate customer (得意先) and supplier (仕入先) versions of
        /// each rate or unit-price table.
        /// </summary>
        [EnumDisplayName("単価掛率の選択")]
        Y_4_2,

        [EnumDisplayName("得意先別商品別掛率")]
        Y_4_2_1,

        [EnumDisplayName("仕入先別商品別掛率")]
        Y_4_2_2,

        [EnumDisplayName("得意先別品種別掛率")]
        Y_4_2_3,

        [EnumDisplayName("仕入先別品種別掛率")]
        Y_4_2_4,

        [EnumDisplayName("得意先別商品別単価")]
        Y_4_2_5,

        [EnumDisplayName("仕入先別商品別単価")]
        Y_4_2_6,

        [EnumDisplayName("")]
        Y_4_3,

        [EnumDisplayName("品種一覧")]
        Y_4_3_1,

        [EnumDisplayName("要尺")]
        Y_4_4,

        [EnumDisplayName("")]
        Y_4_5,

        [EnumDisplayName("カタログ商品取込")]
        Y_4_5_1,

        /// <summary>
        /// Y_5 (178) and Y_5_1 to Y_5_4 (179 to 182) are the last Y members before Z (183).
        /// </summary>
        [EnumDisplayName("名称関連メニュー")]
        Y_5,

        [EnumDisplayName("顧客関連名称")]
        Y_5_1,

        [EnumDisplayName("見出名称")]
        Y_5_2,

        [EnumDisplayName("システム関連名称")]
        Y_5_3,

        [EnumDisplayName("集計区分名称")]
        Y_5_4,


        /// <summary>
        /// システム管理
        /// </summary>
        [EnumDisplayName("システム管理")]
        Z,

        [EnumDisplayName("オプション設定")]
        Z_1_1,

        [EnumDisplayName("システム設定")]
        Z_1_2,

        [EnumDisplayName("ユーザー設定")]
        Z_1_3,

        [EnumDisplayName("Googleアカウント認証")]
        Z_1_4,

        [EnumDisplayName("データ取込")]
        Z_1_5,

        /// <summary>
        /// Z_2_1 to Z_2_10 (189 to 198) are search screens, each labelled with the thing it
        /// searches.
        /// </summary>
        [EnumDisplayName("取引先検索")]
        Z_2_1,

        [EnumDisplayName("取引先担当者検索")]
        Z_2_2,

        [EnumDisplayName("商品検索")]
        Z_2_3,

        [EnumDisplayName("物件検索")]
        Z_2_4,

        [EnumDisplayName("品種検索")]
        Z_2_5,

        [EnumDisplayName("自社担当者検索")]
        Z_2_6,

        [EnumDisplayName("集計区分検索")]
        Z_2_7,

        [EnumDisplayName("システム関連検索")]
        Z_2_8,

        [EnumDisplayName("顧客関連検索")]
        Z_2_9,

        [EnumDisplayName("部門検索")]
        Z_2_10,

        [EnumDisplayName("案件検索")]
        Z_3_1,

        [EnumDisplayName("購買検索")]
        Z_3_2,

        [EnumDisplayName("郵便番号からの住所検索")]
        Z_4_1,

        /// <summary>
        /// Z_5_1 and Z_5_2 (202, 203) show user and version information; Z_6_1 and Z_6_2 (204, 205)
        /// are the print settings and preview.
        /// </summary>
        [EnumDisplayName("ユーザー情報")]
        Z_5_1,

        [EnumDisplayName("バージョン情報")]
        Z_5_2,

        [EnumDisplayName("印刷設定（共通）")]
        Z_6_1,

        [EnumDisplayName("プレビュー")]
        Z_6_2,

        [EnumDisplayName("TEST")]
        TEST,

        /// <summary>
        /// rptViewer (207) is the last member before the report region, so OUT_A_4 is 208 and the
        /// region counts up from there in declaration order.
        /// </summary>
        [EnumDisplayName("レポート")]
        rptViewer,


        #region 帳票

        /// <summary>
        /// 案件見積一覧表
        /// </summary>
        [EnumDisplayName("案件見積一覧表")]
        OUT_A_4,

        /// <summary>
        /// 案件見積原価一覧表
        /// </summary>
        [EnumDisplayName("案件見積原価一覧表")]
        OUT_A_5,

        /// <summary>
        /// 案件受注一覧表
        /// </summary>
        [EnumDisplayName("案件受注一覧表")]
        OUT_B_2,

        /// <summary>
        /// 請求一覧表
        /// </summary>
        [EnumDisplayName("請求一覧表")]
        OUT_F_3,

        /// <summary>
        /// 回収予定表
        /// </summary>
        [EnumDisplayName("回収予定表")]
        OUT_F_4,

        /// <summary>
        /// 案件受注原価一覧表
        /// </summary>
        [EnumDisplayName("案件受注原価一覧表")]
        OUT_B_3,

        /// <summary>
        /// 入金一覧表
        /// </summary>
        [EnumDisplayName("入金一覧表")]
        OUT_G_2,

        /// <summary>
        /// 支払一覧表
        /// </summary>
        [EnumDisplayName("支払一覧表")]
        OUT_L_3,

        /// <summary>
        /// 支払予定表
        /// </summary>
        [EnumDisplayName("支払予定表")]
        OUT_L_4,

        /// <summary>
        /// 物件状況一覧表
        /// </summary>
        [EnumDisplayName("物件状況一覧表")]
        OUT_O_2,

        /// <summary>
        /// 案件受注原価と案件売上原価の比較（案件別）
        /// </summary>
        [EnumDisplayName("案件受注原価と案件売上原価の比較（案件別）")]
        OUT_Q_1,

        /// <summary>
        /// 案件受注原価と案件売上原価の比較（管理番号別）
        /// </summary>
        [EnumDisplayName("案件受注原価と案件売上原価の比較（管理番号別）")]
        OUT_Q_2,

        /// <summary>
        /// 案件受注原価と案件売上原価の比較（物件別）
        /// </summary>
        [EnumDisplayName("案件受注原価と案件売上原価の比較（物件別）")]
        OUT_Q_3,

        /// <summary>
        /// 案件原価と購買原価の比較（案件別）
        /// </summary>
        [EnumDisplayName("案件原価と購買原価の比較（案件別）")]
        OUT_Q_4,

        /// <summary>
        /// 案件原価と購買原価の比較（管理番号別）
        /// </summary>
        [EnumDisplayName("案件原価と購買原価の比較（管理番号別）")]
        OUT_Q_5,

        /// <summary>
        /// 案件原価と購買原価の比較（物件別）
        /// </summary>
        [EnumDisplayName("案件原価と購買原価の比較（物件別）")]
        OUT_Q_6,

        /// <summary>
        /// 案件売上一覧表
        /// </summary>
        [EnumDisplayName("案件売上一覧表")]
        OUT_C_8,

        /// <summary>
        /// 案件売上原価一覧表
        /// </summary>
        [EnumDisplayName("案件売上原価一覧表")]
        OUT_C_9,

        /// <summary>
        /// 発注チェックリスト
        /// </summary>
        [EnumDisplayName("発注チェックリスト")]
        OUT_I_3,

        /// <summary>
        /// 仕入チェックリスト
        /// </summary>
        [EnumDisplayName("仕入チェックリスト")]
        OUT_J_1,

        /// <summary>
        /// 発注一覧表
        /// </summary>
        [EnumDisplayName("発注一覧表")]
        OUT_I_4,

        /// <summary>
        /// 仕入一覧表
        /// </summary>
        [EnumDisplayName("仕入一覧表")]
        OUT_J_3,

        /// <summary>
        /// 入金割振表
        /// </summary>
        [EnumDisplayName("入金割振表")]
        OUT_G_4,

        #endregion
    }
}
