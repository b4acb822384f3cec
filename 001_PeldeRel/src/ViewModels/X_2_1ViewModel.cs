/*
 * Builds a checkable tree of candidate attachment files for an event, from either a Google Drive
 * folder tree or a local folder, and returns the checked files when the dialog is committed. The
 * constructor picks the source from SystemSettings.google_authentication_flag and runs
 * GetGoogleDriveTree or GetLocalDriveTree on a background task. It stores the result in
 * AttachmentFileList, then raises IsEnableExecute or shows an error on the captured dispatcher.
 * Both tree builders walk folders depth first with a stack: children of the Goolip folder go in
 * the top-level list, deeper items go in their parent's SubAttachmentFiles, and files whose names
 * appear in AlreadyAttachmentFileList start out checked. DialogClose collects the checked files on
 * commit and hands them back through ReturnModel.DataClass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;

using System.IO;
using Google.Apis.Drive.v3;
using Google.Apis.Services;

namespace PeldeRel.ViewModels
{
    public class X_2_1ViewModel : DialogViewModelBase
    {
        private const string myWindowName = "X_2_1";
        /// <summary>
        /// Read in the constructor from PeldeRelWindow.CurrentProperties["LoginInfo"];
        /// SystemSettings comes from it and supplies root_path and the Google flag that every tree
        /// builder depends on.
        /// </summary>
        protected m_login_users LoginInfo;
        protected m_system_settings SystemSettings;

        /// <summary>
        /// Top-level nodes of the tree, meaning the direct children of the Goolip folder; deeper
        /// nodes hang off SubAttachmentFiles. Stays null when the constructor returns early or a
        /// Google lookup fails.
        /// </summary>
        private List<AttachmentFiles> _attachmentFilesList;
        /// <summary>
        /// Names of files already attached to the event; a new file node starts checked when its
        /// bare file name is in this list.
        /// </summary>
        private List<string> _alreadyAttachmentFileList;
        #region コマンド
        #region LoadedCommand
        /// <summary>
        /// Created lazily on first get; its action is empty.
        /// </summary>
        private Livet.Commands.ViewModelCommand _LoadedCommand;

        public Livet.Commands.ViewModelCommand LoadedCommand
        {
            get
            {
                if (_LoadedCommand == null)
                    _LoadedCommand = new Livet.Commands.ViewModelCommand(
                        () =>
                        {

                        }
                    );
                return _LoadedCommand;
            }
        }
        #endregion


        #endregion


        #region プロパティ

        private GoogleApiHelper _GoogleApiHelper;
        /// <summary>
        /// Created on first access with this view model's Logger; the constructor reads its
        /// Credential before any Drive request, and GetGoogleDriveTree uses that credential for the
        /// DriveService.
        /// </summary>
        private GoogleApiHelper GoogleAPI
        {
            get
            {
                if (_GoogleApiHelper == null)
                {
                    _GoogleApiHelper = new GoogleApiHelper(this.Logger);
                }
                return _GoogleApiHelper;
            }

        }

        /// <summary>
        /// Assigned from a background task, so the change notification is raised off the UI thread;
        /// the setter skips the notification when the same list reference is assigned again.
        /// </summary>
        public List<AttachmentFiles> AttachmentFileList
        {
            get { return _attachmentFilesList; }
            set
            {
                if (value == _attachmentFilesList)
                    return;
                _attachmentFilesList = value;
                RaisePropertyChanged(nameof(AttachmentFileList));
            }
        }

        public List<string> AlreadyAttachmentFileList
        {
            get { return _alreadyAttachmentFileList; }
            set
            {
                if (value == _alreadyAttachmentFileList)
                    return;
                _alreadyAttachmentFileList = value;
                RaisePropertyChanged(nameof(AlreadyAttachmentFileList));
            }
        }

        private EventsSchedules TEvent;

        /// <summary>
        /// True as soon as any top-level node's GetBelongFiles yields a checked item, so two
        /// folders with one checked file in the second still give true. The setter stores nothing
        /// and only raises the notification, so that bindings read the getter again.
        /// </summary>
        public bool IsEnableExecute
        {
            get
            {
                foreach(var af in AttachmentFileList)
                {
                    if (af.GetBelongFiles().Where(x => x.IsChecked).Count() > 0)
                        return true;
                }
                return false;
            }
            set
            {
                RaisePropertyChanged(nameof(IsEnableExecute));
            }
        }

        private string _pathDisp;
        /// <summary>
        /// Breadcrumb text for the Goolip folder, built in the constructor.
        /// </summary>
        public string PathDisp
        {
            get { return _pathDisp; }
            set
            {
                if (value == _pathDisp) return;
                _pathDisp = value;
                RaisePropertyChanged(nameof(PathDisp));
            }
        }

        /// <summary>
        /// Set to true when the constructor stops before loading, either because the Google
        /// credential is missing or because the local Goolip folder does not exist.
        /// </summary>
        public bool StopOpen;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public X_2_1ViewModel()
        {

        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public X_2_1ViewModel(EventsSchedules t_event, List<AttachmentFiles> attachment_file_list)
        {
            TEvent = t_event;
            // Only the names are kept, so pre-checking later matches by file name and ignores
            // folders.
            AlreadyAttachmentFileList = attachment_file_list.Select(s => s.attachment_file_name).ToList();
            // Both flags are set before any loading starts; only IsBusy is cleared again, by the
            // continuations.
            IsBusy = true;
            IsLocked = true;

            // Captured on the constructing thread so that the background continuations and the
            // tree builders can show messages and close the dialog through it.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            LoginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            SystemSettings = LoginInfo.m_system_setting;
            // For root_path "C:\Data" the split gives "C:", "Data" and "Goolip", shown as "C: >
            // Data > Goolip".
            PathDisp = string.Join(" > ", (SystemSettings.root_path + "\\Goolip").Split('\\'));

            //GoogleDriveからファイル情報取得
            if (SystemSettings.google_authentication_flag == 1)
            {
                // Without a credential no Drive request can be made, so the dialog reports E0115,
                // sets StopOpen and returns with AttachmentFileList still null.
                if(GoogleAPI.Credential == null)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0115);
                    StopOpen = true;
                    return;
                }

                //GoogleDriveからファイル情報取得
                var task = Task.Run(async () =>
                {
                    IsBusy = true;
                    // GetGoogleDriveTree returns null after one of its error paths has already
                    // shown a message and closed the dialog.
                    AttachmentFileList = await GetGoogleDriveTree();
                });

                // WhenAll over a single task completes when that task does; the continuation runs
                // on a pool thread, not on the dispatcher.
                Task.WhenAll(task).ContinueWith(resultTask =>
                {
                    // IsCompleted is also true for a faulted task, so in practice only IsFaulted
                    // chooses the branch; an exception thrown by a Drive Execute call ends up in
                    // the E0033 message.
                    if (resultTask.IsCompleted && !resultTask.IsFaulted)
                    {
                        RaisePropertyChanged(nameof(IsEnableExecute));
                    }
                    else
                    {
                        // The error message is marshalled to the captured dispatcher, because this
                        // continuation runs off the UI thread.
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "GoogleDrive情報取得" });
                        }));
                    }
                    // Cleared in both branches, so the busy state ends whether the load succeeded
                    // or failed.
                    IsBusy = false;
                });
            }
            //ローカルドライブからファイル情報取得
            else
            {
                // The local tree is read from the Goolip folder directly under root_path; if that
                // folder is missing, the dialog reports E0056 with the path and sets StopOpen.
                if(!Directory.Exists(SystemSettings.root_path + "\\Goolip"))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0056, new string[] { "ローカルドライブ", SystemSettings.root_path + "\\Goolip" });
                    StopOpen = true;
                    return;
                }

                var task = Task.Run(async () =>
                {
                    IsBusy = true;
                    // GetLocalDriveTree has no awaits, so all of its directory I/O runs on this
                    // pool thread.
                    AttachmentFileList = await GetLocalDriveTree();
                });

                Task.WhenAll(task).ContinueWith(resultTask =>
                {
                    // As in the Google branch, any exception from Directory.GetDirectories or
                    // GetFiles makes the task faulted and leads to E0033.
                    if (resultTask.IsCompleted && !resultTask.IsFaulted)
                    {
                        RaisePropertyChanged(nameof(IsEnableExecute));
                    }
                    else
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "ローカルフォルダ情報取得" });
                        }));
                    }
                    // Cleared whether the local load succeeded or failed.
                    IsBusy = false;
                });
            }

        }
        #endregion

        /// <summary>
        /// 検索クエリに埋め込む文字列のエスケープ
        /// </summary>
        private static string EscapeQueryValue(string value)
        {
            // A null value passes through unchanged.
            if (value == null) return value;
            // Backslashes are doubled first and quotes escaped second; in the other order, the
            // backslash added before a quote would be doubled too. Examples: "a\b" becomes "a\\b"
            // and "O'Brien" becomes "O\'Brien".
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        protected async Task<List<AttachmentFiles>> GetGoogleDriveTree()
        {
            // Trace for root_path "G:\マイドライブ\A": the split gives [G:, マイドライブ, A], removing index 0
            // and appending gives [マイドライブ, A, Goolip], and the loop then resolves A and Goolip one
            // level at a time.
            var dirIdx_list = SystemSettings.root_path.Split('\\').ToList();

            //「Goolip」でなければ「\」で分割した配列の先頭の「マイドライブ」、または共有フォルダ名は除く、配列の末尾に「Goolip」加える
            //　→　ルートパス直下の「Goolip」ディレクトリを見に行く
            dirIdx_list.RemoveAt(0);
            dirIdx_list.Add("Goolip");

            // One DriveService authorised with GoogleAPI.Credential serves every request in this
            // method; each Execute call blocks this pool thread.
            var service = new DriveService(new BaseClientService.Initializer()
            {
                HttpClientInitializer = GoogleAPI.Credential,
                ApplicationName = "Goolip",
            });

            // Holds the folders still to visit. During the path walk it holds exactly one item,
            // the deepest folder resolved so far.
            Stack<AttachmentFiles> attachmentFilesStack = new Stack<AttachmentFiles>();
            List<AttachmentFiles> attachmentFilesList;

            //ルートパスが「マイドライブ」から始まっていたら
            if (SystemSettings.root_path.Split('\\')[1] == "マイドライブ")
            {
                //Stackに「マイドライブ」情報格納（Google独自IDのrootとする）
                attachmentFilesStack.Push(new AttachmentFiles { gid = "root", attachment_file_name = "マイドライブ" });

                //「\」で分割した配列の0番目（マイドライブ）を除く、(1)以降から配列の要素数が1になるまでループ
                do
                {
                    //「\」で分割した配列の0番目（マイドライブ）を除く、(1)以降の先頭から順にStackに積み「フォルダ名」(親フォルダ名)と「finalFolderId」(親フォルダgoolipID)
                    var parentNameNext = dirIdx_list[1];
                    // In the trace, the first pass takes "A" and leaves [A, Goolip]; the second
                    // takes "Goolip" and leaves [Goolip], which ends the loop with the Goolip
                    // folder on the stack.
                    dirIdx_list.RemoveAt(0);
                    // The first pop yields the "root" alias, which Drive accepts as the id of My
                    // Drive.
                    var parent = attachmentFilesStack.Pop();

                    //「parent.gid」のID配下のフォルダ情報取得「fields」
                    var parentFldListRequest = service.Files.List();
                    // Each lookup uses a single Execute call, so only the first page of up to 1000
                    // results is read.
                    parentFldListRequest.PageSize = 1000;
                    parentFldListRequest.Fields = "nextPageToken, files(id, name)";
                    // The folder name is escaped because it is embedded inside single quotes; the
                    // query matches only non-trashed folders with that exact name under the popped
                    // folder.
                    parentFldListRequest.Q = "('" + parent.gid + "' in parents) and (name = '" + EscapeQueryValue(parentNameNext) + "') and " +       //「parent」配下で「parentNameNext」
                        "(explicitlyTrashed = false) and (trashed = false) and " +                                                  //削除されていない
                        "(mimeType = 'application/vnd.google-apps.folder')";                                                        //ファイル種別がフォルダ
                    var parentFldList = parentFldListRequest.Execute().Files;

                    //もしあったらStackに格納（ネストを登っていく）
                    if (parentFldList != null && parentFldList.Count > 0)
                    {
                        // When several folders share the name, the first one returned is used.
                        attachmentFilesStack.Push(new AttachmentFiles { gid = parentFldList[0].Id, attachment_file_name = parentFldList[0].Name, attachment_file_path = "" });       //一つしかないはずだら最初のものを取得
                    }
                    //なかったらフォルダが共有されていない場合がある旨メッセージ出してエラー離脱
                    else
                    {
                        // A missing segment stops the walk: the message and the dialog close run
                        // on the UI dispatcher, and null is returned to the loading task.
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            String msg = "フォルダが共有されていることを確認してください。\n共有フォルダにGoolipフォルダがあることを確認してください。";
                            ShowMessage.ShowErrorMessages(MessageError.E0130, new string[] { msg });
                            DialogClose(SystemSettingEnum.ReturnType.Close);
                        }));

                        return null; 
                    }
                }while(dirIdx_list.Count > 1);   //最後にルートパスからなる配列の最後の要素「Goolip」の処理をしたらループ終了
            }
            //マイドライブでなければ共有フォルダが起点
            else
            {
                //ルートパス配下の先頭の「マイ コンピュータ」を取得
                var myComputerRequest = service.Files.List();
                myComputerRequest.PageSize = 1000;
                myComputerRequest.Fields = "nextPageToken, files(id, name, parents)";
                myComputerRequest.Q = "(name = 'マイ コンピュータ') and " +
                    "(explicitlyTrashed = false) and (trashed = false) and " +                                          //削除されていない
                    "(mimeType = 'application/vnd.google-apps.folder')";                                                //ファイル種別がフォルダ
                // Only results returned without a parents field are kept; they become the possible
                // parents for the root folder lookup below.
                var myComputerList = myComputerRequest.Execute().Files.Where(x => x.Parents == null).ToList();         //「Parents(親ID)」が「null(ルートフォルダ判定)」

                //共有設定がなかったら共有されていない場合がある旨メッセージ出してエラー離脱
                if (myComputerList.Count < 1)
                {
                    // If no such folder is found, the shared root cannot be located, so the dialog
                    // reports E0130 and closes.
                    CurrentDispatcher.Invoke(new Action(() =>
                    {
                        String msg = "ルートパスフォルダが共有されていることを確認してください。";
                        ShowMessage.ShowErrorMessages(MessageError.E0130, new string[] { msg });
                        DialogClose(SystemSettingEnum.ReturnType.Close);
                    }));

                    return null; 
                }

                //想定したパス名を取得
                //※ルートパスの「\」以降の情報のみで絞り込むとマイドライブのフォルダが検索対象なるので「\」以降の情報と共有フォルダのIDを含んでいるもので絞る
                String targetName = SystemSettings.root_path.Split('\\').Last();     //配列の最後＝「\」以降の情報
                // With folder ids a and b this gives "('a' in parents) or ('b' in parents)", so
                // only folders under those candidates can match the last segment of root_path.
                String checkStr = string.Join(" or ", myComputerList.Select(x => "('" + x.Id + "' in parents)").ToArray());

                // The same request object is reused, so its PageSize of 1000 carries over, and
                // only Fields and Q are replaced.
                var attachmentFileRequest = myComputerRequest;
                attachmentFileRequest.Fields = "nextPageToken, files(id, name)";
                attachmentFileRequest.Q = "(" + checkStr + ") and (name = '" + EscapeQueryValue(targetName) + "') and "+
                    "(explicitlyTrashed = false) and (trashed = false) and " +                                          //削除されていない
                    "(mimeType = 'application/vnd.google-apps.folder')";                                                //ファイル種別がフォルダ
                // targetName is the last backslash segment of root_path; for "X\Shared\Proj" that
                // is "Proj".
                var aFileResult = attachmentFileRequest.Execute().Files;

                //もし見つからなかったら、ルートパスフォルダが共有されていない場合がある旨メッセージ出してエラー離脱
                if (aFileResult.Count == 0)
                {
                    // No match means the root path folder was not found under any candidate, so
                    // the dialog reports E0130 and closes.
                    CurrentDispatcher.Invoke(new Action(() =>
                    {
                        String msg = "ルートパスフォルダが共有されていることを確認してください。";
                        ShowMessage.ShowErrorMessages(MessageError.E0130, new string[] { msg });
                        DialogClose(SystemSettingEnum.ReturnType.Close);
                    }));

                    return null; 
                }

                //同名の共有フォルダが複数あったら、どこ見たら良いかわからんので
                if (aFileResult.Count > 1)
                {
                    // Two matches leave the start folder ambiguous, so the load stops in the same
                    // way.
                    CurrentDispatcher.Invoke(new Action(() =>
                    {
                        String msg = "GoogleDriveで同名のフォルダが共有されています。";
                        ShowMessage.ShowErrorMessages(MessageError.E0130, new string[] { msg });
                        DialogClose(SystemSettingEnum.ReturnType.Close);
                    }));

                    return null;
                }

                //見つかった共有フォルダのIDを利用して、ルートパス直下のGoolipフォルダを再取得
                //※この情報がないとスタート地点（ルートパス）が定まらない
                attachmentFileRequest.Fields = "nextPageToken, files(id, name)";
                // The Goolip folder must sit directly under the one matched root folder.
                attachmentFileRequest.Q = "('" + aFileResult[0].Id + "' in parents) and (name = 'Goolip') and" +    //共有フォルダ配下で名前が「Goolip」
                    "(explicitlyTrashed = false) and (trashed = false) and "+                                           //削除されていない
                    "(mimeType = 'application/vnd.google-apps.folder')";                                                //ファイル種別がフォルダ
                var finalFolderIdList = attachmentFileRequest.Execute().Files;


                //ルートパス直下の「Goolip」フォルダが一つでなかったらエラー
                if (finalFolderIdList.Count != 1)
                {
                    // Zero or several Goolip folders both stop the load, because the tree needs
                    // exactly one start folder.
                    CurrentDispatcher.Invoke(new Action(() =>
                    {
                        String msg = "GoogleDriveのルートフォルダにGoolipフォルダが一つであることを確認してください。";
                        ShowMessage.ShowErrorMessages(MessageError.E0130, new string[] { msg });
                        DialogClose(SystemSettingEnum.ReturnType.Close);
                    }));

                    return null;
                }

                //ルートパスフォルダのオブジェクトをStackに格納
                attachmentFilesStack.Push(new AttachmentFiles { gid = finalFolderIdList[0].Id, attachment_file_name = finalFolderIdList[0].Name, attachment_file_path = "" });
            }

            //以下最終フォルダオブジェクトまで登ってきた場合の続き
            //階層をStackで管理して、深さ優先でツリー構造を作成していく
            //ファイルツリー用Listの初期化（最終ディレクトリ）
            attachmentFilesList = new List<AttachmentFiles>();
            // Depth-first walk from the Goolip folder. Folders are pushed as they are found, so
            // the last subfolder listed is explored first.
            while (attachmentFilesStack.Count > 0)
            {
                var attachmentFiles = attachmentFilesStack.Pop();

                //GoolipフォルダのID情報から配下のフォルダを探索
                var listReq = service.Files.List();
                listReq.PageSize = 1000;
                // mimeType tells folders from files, and webViewLink becomes the file's URL.
                listReq.Fields = "nextPageToken, files(id, name, mimeType, webViewLink)";
                // No mimeType filter here, so the same listing returns both the subfolders and the
                // files of the popped folder.
                listReq.Q = "('" + attachmentFiles.gid + "' in parents) and " +         //親ID
                    "(explicitlyTrashed = false) and (trashed = false)";                //削除されていない

                var tergetDirList = listReq.Execute().Files;

                //階層下にあるフォルダの情報を取得してツリー化
                if(tergetDirList != null && tergetDirList.Count > 0)
                {
                    foreach (var targetDir in tergetDirList)
                    {
                        //ディレクトリ（スタックに積む前に初期化項目追加）
                        if (targetDir.MimeType == "application/vnd.google-apps.folder")
                        {
                            // The parent link is what later tells a second-level folder from a
                            // direct child of Goolip; folder nodes start with IsVisible false.
                            AttachmentFiles dirFiles = new AttachmentFiles { gid = targetDir.Id, attachment_file_name = targetDir.Name, parent = attachmentFiles, IsVisible = false };

                            // Only the Goolip start node has no parent, so its children get the
                            // path "Goolip" and go in the top-level list, while a grandchild under
                            // folder A gets the path "Goolip\A" and goes in A's
                            // SubAttachmentFiles.
                            if (attachmentFiles.parent == null)
                            {
                                dirFiles.attachment_file_path = attachmentFiles.attachment_file_name;
                                attachmentFilesList.Add(dirFiles);
                            }
                            else
                            {
                                dirFiles.attachment_file_path = attachmentFiles.attachment_file_path + "\\" + attachmentFiles.attachment_file_name;
                                attachmentFiles.SubAttachmentFiles.Add(dirFiles);
                            }

                            // The node is pushed after it is attached, so its own children are
                            // later added to this same object.
                            attachmentFilesStack.Push(dirFiles);
                        }
                        //ファイル
                        else
                        {
                            // File nodes carry the event id and the Drive view link; they get no
                            // parent and are never pushed, so they stay leaves.
                            AttachmentFiles resFiles = new AttachmentFiles { t_event_id = TEvent.id, attachment_file_name = targetDir.Name, attachment_file_url = targetDir.WebViewLink, IsVisible = true };
                            // The match uses the name only, so same-named files in different
                            // folders are all pre-checked.
                            if (AlreadyAttachmentFileList.Contains(targetDir.Name))
                            {
                                resFiles.IsChecked = true;
                            }

                            // Files use the same placement rule as folders: files directly in
                            // Goolip go in the top-level list, deeper ones go under their folder.
                            if (attachmentFiles.parent == null)
                            {
                                resFiles.attachment_file_path = attachmentFiles.attachment_file_name;
                                attachmentFilesList.Add(resFiles);

                            }
                            else
                            {
                                resFiles.attachment_file_path = attachmentFiles.attachment_file_path + "\\" + attachmentFiles.attachment_file_name;
                                attachmentFiles.SubAttachmentFiles.Add(resFiles);
                            }
                        }
                    }

                }
            }

            return attachmentFilesList;
        }

        /// <summary>
        /// Walks the local Goolip folder depth first and produces nodes laid out the same way as
        /// the Drive tree, but without Drive ids or URLs.
        /// </summary>
        protected async Task<List<AttachmentFiles>> GetLocalDriveTree()
        {
            List<AttachmentFiles> attachmentFilesList = new List<AttachmentFiles>();

            Stack<AttachmentFiles> attachmentFilesStack = new Stack<AttachmentFiles>();
            // Start node with an empty path. The empty path is the marker that makes its children
            // top-level entries.
            attachmentFilesStack.Push(new AttachmentFiles { attachment_file_path = "", attachment_file_name = "Goolip" });

            while (attachmentFilesStack.Count > 0)
            {
                //「Goolip」フォルダから下方向に探索をかけていって深さ優先でディレクトリ情報を取得
                AttachmentFiles parent_files = attachmentFilesStack.Pop();
                // For root_path "C:\Data" and the start node this is "C:\Data" + "\" + "" + "\" +
                // "Goolip"; for a child "Sub" whose path is "Goolip" it is "C:\Data\Goolip\Sub".
                string target_path = SystemSettings.root_path + "\\" + parent_files.attachment_file_path + "\\" + parent_files.attachment_file_name;

                //親ディレクトリ配下のディレクトをStackに積んでから子ディレクトリとしてツリーに含める
                foreach (var dir in System.IO.Directory.GetDirectories(target_path))
                {
                    //FilesプロパティにDirectriesプロパティとして追加することでツリー化
                    AttachmentFiles f = new AttachmentFiles { attachment_file_name = dir.Split('\\').Last() };
                    // Pushing before the path is set is harmless, because the stack holds this
                    // same object and the path is in place before it is popped.
                    attachmentFilesStack.Push(f);

                    // An empty path marks the start node, so its subfolders become top-level
                    // entries with the path "Goolip".
                    if (parent_files.attachment_file_path == "")
                    {
                        f.attachment_file_path = parent_files.attachment_file_name;
                        attachmentFilesList.Add(f);
                    }
                    else
                    {
                        f.attachment_file_path = parent_files.attachment_file_path + "\\" + parent_files.attachment_file_name;
                        parent_files.SubAttachmentFiles.Add(f);
                    }
                }

                //親ディレクトリ配下のファイルをFilesプロパティに追加
                foreach (var file in System.IO.Directory.GetFiles(target_path))
                {
                    // The name is the text after the last backslash of the full path returned by
                    // GetFiles.
                    AttachmentFiles f = new AttachmentFiles { t_event_id = TEvent.id, attachment_file_name = file.Split('\\').Last(), IsVisible = true };
                    // Name-only match, as in the Drive tree.
                    if (AlreadyAttachmentFileList.Contains(file.Split('\\').Last()))
                    {
                        f.IsChecked = true;
                    }

                    // Files directly in Goolip go in the top-level list; files deeper down go
                    // under their folder node.
                    if (parent_files.attachment_file_path == "")
                    {
                        f.attachment_file_path = parent_files.attachment_file_name;
                        attachmentFilesList.Add(f);
                    }
                    else
                    {
                        f.attachment_file_path = parent_files.attachment_file_path + "\\" + parent_files.attachment_file_name;
                        parent_files.SubAttachmentFiles.Add(f);
                    }
                }
            } // while文の終わり

            // Returns an empty list when Goolip holds no entries.
            return attachmentFilesList;
        }

        /// <summary>
        /// 確定/キャンセルクリック
        /// </summary>
        public override void DialogClose(SystemSettingEnum.ReturnType param)
        {
            //確定クリック
            if (param == SystemSettingEnum.ReturnType.Commit)
            {
                // Commit with no loaded tree, for example after an early constructor return, shows
                // E0008 and keeps the dialog open.
                if (AttachmentFileList == null)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, new string[] { "対象" });
                    return;
                }

                List<AttachmentFiles> retAttachmentFileList = new List<AttachmentFiles>();
                foreach (var af in AttachmentFileList)
                {
                    // Gathers the checked items from every top-level node through GetBelongFiles.
                    retAttachmentFileList.AddRange(af.GetBelongFiles().Where(x => x.IsChecked));
                }

                // With nothing checked, E0013 is shown and the dialog stays open, because the
                // return skips base.DialogClose.
                if (retAttachmentFileList.Count() == 0)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0013);
                    return;
                }

                // The checked file nodes, including those pre-checked from
                // AlreadyAttachmentFileList, are returned to the caller.
                ReturnModel.DataClass = retAttachmentFileList;
            }

            // Reached for a commit with at least one checked file and for any other return type,
            // including the Close requests sent from the Drive error paths.
            base.DialogClose(param);
        }

    }
}
