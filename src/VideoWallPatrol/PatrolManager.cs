/*
 * Builds and drives a patrol tree for video walls from a TreeView that the caller already filled
 * with wall nodes. InitTree replaces each second-level node's LocalScreenWall tag with a root
 * PatrolFolder whose ParentType is -1. It then loads that wall's stored folders and queues from
 * the local user database and hangs them under it by ParentID. The tree's AfterSelect handler
 * keeps selectedItem current and raises SelectedItemChanged, and the public commands act on that
 * selected item and persist each change through Save or Delete. The queues list holds every loaded
 * or added queue, so the all-queue play controls can reach them and deletion can stop them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.LocalDBService;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Utility.Base;
using VideoWallPlay;

namespace VideoWallPatrol
{
    /// <summary>
    /// 电视墙巡视的管理：巡视树上每面墙是一个根目录，其下是保存在本地用户库中的目录和巡视队列。
    /// 选中的节点是命令操作的对象；队列按间隔时间把摄像机轮流放到所选的解码通道上。
    /// </summary>
    public class PatrolManager
    {
        /// <summary>
        /// The single instance is created when the type is first used, and the private constructor
        /// stops any other being made.
        /// </summary>
        private static PatrolManager instance = new PatrolManager();

        public static PatrolManager Instance
        {
            get { return instance; }
        }

        private TreeView tree;
        /// <summary>
        /// SetSelectedItem is called only from InitTree and the AfterSelect handler, so a non-null
        /// selection implies tree has been set, which the commands that use tree rely on.
        /// </summary>
        private PatrolBaseItem selectedItem;
        /// <summary>
        /// Holds every queue loaded by InitTree or added by AddPatrolQueue. InitTree disposes and
        /// clears it, and DeleteItem removes each deleted queue.
        /// </summary>
        private List<PatrolQueue> queues = new List<PatrolQueue>();

        /// <summary>
        /// 选中的节点改变，或选中队列的摄像机列表改变
        /// </summary>
        public event EventHandler SelectedItemChanged;

        private PatrolManager()
        {
        }

        /// <summary>
        /// 选中的目录或队列；墙节点是 ParentType 为 -1 的根目录
        /// </summary>
        public PatrolBaseItem SelectedItem
        {
            get { return selectedItem; }
        }

        #region 巡视树
        /// <summary>
        /// 接管巡视树：墙节点换成墙的根目录，并在其下加入保存的目录和队列
        /// </summary>
        public void InitTree(TreeView tv)
        {
            // Queues from an earlier call are disposed before the tree is rebuilt, so they no
            // longer run alongside the newly loaded ones.
            foreach (PatrolQueue q in queues)
            {
                q.Dispose();
            }
            queues.Clear();
            tree = tv;
            tree.AfterSelect += new TreeViewEventHandler(tree_AfterSelect);
            // Only nodes two levels down are examined, and those whose Tag is not a
            // LocalScreenWall keep their tag. The wall ID becomes the root folder's ID, so stored
            // rows whose ParentID is the wall ID attach directly under the wall.
            foreach (TreeNode root in tv.Nodes)
            {
                foreach (TreeNode node in root.Nodes)
                {
                    LocalScreenWall wall = node.Tag as LocalScreenWall;
                    if (wall != null)
                    {
                        PatrolFolder folder = new PatrolFolder();
                        folder.ID = wall.ID;
                        folder.Name = wall.Name;
                        folder.ParentType = -1;
                        folder.ScreenWall = wall;
                        node.Tag = folder;
                        Load(folder, node);
                    }
                }
            }
            // Reports the node that is already selected, so listeners start in step with the tree.
            // A node whose tag is not a PatrolBaseItem gives a null selection.
            SetSelectedItem(tv.SelectedNode == null ? null : tv.SelectedNode.Tag as PatrolBaseItem);
        }

        private void tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // ReName is the only place that turns label editing on, so moving to another node
            // switches it off again.
            tree.LabelEdit = false;
            SetSelectedItem(e.Node.Tag as PatrolBaseItem);
        }

        private void SetSelectedItem(PatrolBaseItem item)
        {
            selectedItem = item;
            OnSelectedItemChanged();
        }

        private void OnSelectedItemChanged()
        {
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 读出一面墙的目录和队列，按 ParentID 挂到树上
        /// </summary>
        private void Load(PatrolFolder root, TreeNode rootNode)
        {
            ScreenWall wall = root.ScreenWall;
            DataTable folders;
            DataTable queueRows;
            try
            {
                // Both tables are read inside one open connection. If either read throws, the
                // error is logged and this wall gets no folders or queues, while other walls still
                // load.
                LocalClientApplication.Instance.ConnectUserDBFile();
                folders = LocalDBApplocation.Instance.ExeCommandReader("select ID,FolderName,ParentID,ParentType from PatrolFolder where WallID=@p0", wall.ID);
                queueRows = LocalDBApplocation.Instance.ExeCommandReader("select ID,QueueName,ParentID,ParentType,PatrolInterval,DecoderChannel,Camera from PatrolQueue where WallID=@p0", wall.ID);
                LocalClientApplication.Instance.CloseDBConnect();
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                return;
            }
            Dictionary<string, TreeNode> nodes = new Dictionary<string, TreeNode>();
            // Nodes are keyed by ID string, and seeding the root lets the first pass attach rows
            // whose ParentID is the wall ID.
            nodes[root.ID] = rootNode;
            // 目录可以嵌套，行的顺序不定：反复挂，直到挂不上为止
            List<DataRow> pending = new List<DataRow>();
            foreach (DataRow row in folders.Rows)
            {
                pending.Add(row);
            }
            // Each pass attaches every pending row whose parent node already exists, and the loop
            // ends when a pass attaches nothing. For rows B (parent A) then A (parent wall), pass
            // 1 skips B and attaches A, pass 2 attaches B, and the loop exits on an empty list.
            // Rows whose parent never appears stay pending and are not shown.
            bool added = true;
            while (added && pending.Count > 0)
            {
                added = false;
                foreach (DataRow row in pending.ToArray())
                {
                    TreeNode parentNode;
                    // ParentID is compared as text with the stored IDs, so both must format the
                    // same way.
                    if (nodes.TryGetValue(Convert.ToString(row["ParentID"]), out parentNode))
                    {
                        PatrolFolder parent = (PatrolFolder)parentNode.Tag;
                        PatrolFolder folder = new PatrolFolder();
                        folder.ID = Convert.ToString(row["ID"]);
                        folder.Name = Convert.ToString(row["FolderName"]);
                        folder.ParentType = Convert.ToInt32(row["ParentType"]);
                        folder.Parent = parent;
                        folder.ScreenWall = wall;
                        parent.ChildItems.Add(folder);
                        nodes[folder.ID] = AddNode(parentNode, folder);
                        // Removal is safe during the loop because the loop walks a copied array,
                        // not the list itself.
                        pending.Remove(row);
                        added = true;
                    }
                }
            }
            // Queues are attached only after every reachable folder is placed, and a queue is
            // never used as a parent. A queue whose parent folder is missing is skipped.
            foreach (DataRow row in queueRows.Rows)
            {
                TreeNode parentNode;
                if (!nodes.TryGetValue(Convert.ToString(row["ParentID"]), out parentNode))
                {
                    continue;
                }
                PatrolFolder parent = (PatrolFolder)parentNode.Tag;
                PatrolQueue queue = new PatrolQueue();
                queue.ID = Convert.ToString(row["ID"]);
                queue.Name = Convert.ToString(row["QueueName"]);
                queue.ParentType = Convert.ToInt32(row["ParentType"]);
                queue.Parent = parent;
                queue.ScreenWall = wall;
                int interval = Convert.ToInt32(row["PatrolInterval"]);
                // A zero or negative stored interval becomes 30 seconds, which is the lower bound
                // that SetInterval accepts.
                queue.PatrolInterval = interval > 0 ? interval : 30;
                queue.TVPlayerList = ParsePlayers(Convert.ToString(row["DecoderChannel"]), wall);
                queue.PatrolCameraList = ParseCameras(Convert.ToString(row["Camera"]));
                parent.ChildItems.Add(queue);
                AddQueue(parentNode, queue);
            }
            rootNode.Expand();
        }

        /// <summary>
        /// "[IP:端口,解码通道]…" 还原为墙上这些解码通道的播放器
        /// </summary>
        private static List<ITVPlayer> ParsePlayers(string text, ScreenWall wall)
        {
            List<ITVPlayer> players = new List<ITVPlayer>();
            // Each bracket yields three groups: the text before the colon that precedes the
            // digits, the digits as the listen port, and the decode channel ID after the comma.
            foreach (Match m in Regex.Matches(text, @"\[([^\]]*):(\d+),([^\]]*)\]"))
            {
                foreach (SingleScreen screen in wall.Screens)
                {
                    OutputChannel oc = screen.OutputChannel;
                    // A screen matches when its decoder's IP and listen port equal the bracket's.
                    // The first matching screen that holds the channel ID supplies the player, and
                    // the break limits each bracket to one player. Brackets that match nothing are
                    // dropped, so the saved order is kept among the players that remain.
                    if (oc == null || oc.DecoderDevice.IP != m.Groups[1].Value || oc.DecoderDevice.ListenPort.ToString() != m.Groups[2].Value)
                    {
                        continue;
                    }
                    DecodeChannel dc = oc.DecodeChannels.Find(delegate(DecodeChannel c) { return c.ID == m.Groups[3].Value; });
                    if (dc != null)
                    {
                        ITVPlayer player = new TORTAVIA.NetView.AddIn.TVPlayer();
                        player.DecodeChannel = dc;
                        players.Add(player);
                        break;
                    }
                }
            }
            return players;
        }

        /// <summary>
        /// "编码器IP:摄像机端口,…" 还原为摄像机
        /// </summary>
        private static List<PatrolCamera> ParseCameras(string text)
        {
            List<PatrolCamera> cameras = new List<PatrolCamera>();
            if (string.IsNullOrEmpty(text))
            {
                return cameras;
            }
            // All cameras are fetched once. Each comma part is split at its last colon, so
            // "host:2" gives "host" as the encoder IP and "2" as the camera port. Parts without a
            // colon, and parts that match no camera, are skipped, and the first matching camera
            // wins.
            IDNameCollection<CameraDevice> all = ModuleManagerHelper.GetItems<CameraDevice>();
            foreach (string part in text.Split(','))
            {
                int colon = part.LastIndexOf(':');
                if (colon < 0)
                {
                    continue;
                }
                string ip = part.Substring(0, colon);
                string port = part.Substring(colon + 1);
                foreach (CameraDevice camera in all)
                {
                    if (camera.EncoderDevice != null && camera.EncoderDevice.IP == ip && camera.Port.ToString() == port)
                    {
                        cameras.Add(new PatrolCamera(camera));
                        break;
                    }
                }
            }
            return cameras;
        }

        private TreeNode AddNode(TreeNode parentNode, PatrolBaseItem item)
        {
            TreeNode node = new TreeNode(item.Name);
            node.Tag = item;
            // Image index 0 marks a folder and 3 a queue. AddQueue later switches queue nodes
            // between 3, 4 and 5.
            node.ImageIndex = item is PatrolQueue ? 3 : 0;
            node.SelectedImageIndex = node.ImageIndex;
            parentNode.Nodes.Add(node);
            return node;
        }

        private TreeNode AddQueue(TreeNode parentNode, PatrolQueue queue)
        {
            // Registering the queue lets the all-queue commands and DeleteItem find it. The
            // handler captures this node so its icon follows the play state.
            queues.Add(queue);
            TreeNode node = AddNode(parentNode, queue);
            queue.PlayManager.PlayStateChanged += delegate
            {
                // 3 巡视，4 播放中，5 暂停
                node.ImageIndex = queue.PlayManager.PlayState == PlayStates.Playing ? 4 : (queue.PlayManager.PlayState == PlayStates.Pause ? 5 : 3);
                node.SelectedImageIndex = node.ImageIndex;
            };
            return node;
        }
        #endregion

        #region 目录
        public void AddFolder()
        {
            PatrolFolder parent = selectedItem as PatrolFolder;
            if (parent == null)
            {
                return;
            }
            string name = MessageService.ShowInputBox(ResourceService.GetString("TORTAVIA.NetView.AddIns.ScreenWall.Patrol"), "目录名称", "新建目录");
            if (string.IsNullOrEmpty(name) || name.Trim().Length == 0)
            {
                return;
            }
            PatrolFolder folder = new PatrolFolder();
            folder.Name = name;
            folder.Parent = parent;
            // A folder created directly under the wall root gets ParentType 0 and any deeper
            // folder gets 1. It is saved before it enters the parent's ChildItems and the tree.
            folder.ParentType = parent.ParentType == -1 ? 0 : 1;
            folder.ScreenWall = parent.ScreenWall;
            folder.Save();
            parent.ChildItems.Add(folder);
            tree.SelectedNode = AddNode(TreeViewHelper.GetNodeByTag(tree, parent), folder);
        }

        public void DelFolder()
        {
            PatrolFolder folder = selectedItem as PatrolFolder;
            // The wall's root folder, marked by ParentType -1, cannot be deleted.
            if (folder == null || folder.ParentType == -1)
            {
                return;
            }
            if (MessageService.AskQuestion("确定要删除<" + folder.Name + ">?"))
            {
                DeleteItem(folder);
            }
        }

        /// <summary>
        /// 删除目录及其下的所有目录和队列
        /// </summary>
        private void DeleteItem(PatrolBaseItem item)
        {
            // Deletion is depth-first, so every child goes before its folder. The loop walks a
            // copy because each recursive call removes the child from ChildItems.
            PatrolFolder folder = item as PatrolFolder;
            if (folder != null)
            {
                foreach (PatrolBaseItem child in folder.ChildItems.ToArray())
                {
                    DeleteItem(child);
                }
            }
            PatrolQueue queue = item as PatrolQueue;
            if (queue != null)
            {
                // A queue is stopped and unregistered before its stored record is deleted, so it
                // no longer plays once removed.
                queue.PlayManager.Stop();
                queues.Remove(queue);
            }
            item.Delete();
            PatrolFolder parent = item.Parent as PatrolFolder;
            if (parent != null)
            {
                parent.ChildItems.Remove(item);
            }
            TreeNode node = TreeViewHelper.GetNodeByTag(tree, item);
            if (node != null)
            {
                node.Remove();
            }
            // Disposal comes last, after the record, the parent link and the tree node are gone.
            item.Dispose();
        }

        /// <summary>
        /// 重命名选中的节点（墙的根目录不能改名）
        /// </summary>
        public void ReName()
        {
            // The root folder is excluded by its ParentType of -1. Editing is enabled only for the
            // selected node, and tree_AfterSelect turns it off on the next selection.
            if (tree != null && tree.SelectedNode != null && selectedItem != null && selectedItem.ParentType != -1)
            {
                tree.LabelEdit = true;
                tree.SelectedNode.BeginEdit();
            }
        }
        #endregion

        #region 队列
        public void AddPatrolQueue()
        {
            PatrolFolder parent = selectedItem as PatrolFolder;
            if (parent == null)
            {
                return;
            }
            PatrolQueue queue = new PatrolQueue();
            queue.Parent = parent;
            queue.ParentType = parent.ParentType == -1 ? 0 : 1;
            queue.ScreenWall = parent.ScreenWall;
            // If the dialog is cancelled the new queue is disposed, so nothing is saved, added to
            // the tree or registered in queues.
            using (PatrolQueueForm form = new PatrolQueueForm(queue))
            {
                if (form.ShowDialog(WorkbenchSingleton.MainForm) != DialogResult.OK)
                {
                    queue.Dispose();
                    return;
                }
            }
            queue.Save();
            parent.ChildItems.Add(queue);
            tree.SelectedNode = AddQueue(TreeViewHelper.GetNodeByTag(tree, parent), queue);
        }

        public void EditQueue()
        {
            PatrolQueue queue = selectedItem as PatrolQueue;
            if (queue == null)
            {
                return;
            }
            using (PatrolQueueForm form = new PatrolQueueForm(queue))
            {
                if (form.ShowDialog(WorkbenchSingleton.MainForm) != DialogResult.OK)
                {
                    return;
                }
            }
            // Saving happens only after OK, and then the node text is refreshed from the possibly
            // renamed queue.
            queue.Save();
            TreeNode node = TreeViewHelper.GetNodeByTag(tree, queue);
            if (node != null)
            {
                node.Text = queue.Name;
            }
            // Raising the event lets views that show the selected queue pick up its edited
            // settings.
            OnSelectedItemChanged();
        }

        public void DelQueue()
        {
            PatrolQueue queue = selectedItem as PatrolQueue;
            if (queue != null && MessageService.AskQuestion("确定要删除<" + queue.Name + ">?"))
            {
                DeleteItem(queue);
            }
        }

        public void PlayQueue()
        {
            PatrolQueue queue = selectedItem as PatrolQueue;
            if (queue != null)
            {
                // These controls act only on the selected queue and do nothing when a folder or
                // nothing is selected.
                queue.PlayManager.Start();
            }
        }

        public void PausePlayQueue()
        {
            PatrolQueue queue = selectedItem as PatrolQueue;
            if (queue != null)
            {
                queue.PlayManager.Pause();
            }
        }

        public void StopPlayQueue()
        {
            PatrolQueue queue = selectedItem as PatrolQueue;
            if (queue != null)
            {
                queue.PlayManager.Stop();
            }
        }

        public void PlayAllQueue()
        {
            // Acts on every registered queue on every wall, whatever is selected.
            foreach (PatrolQueue queue in queues)
            {
                queue.PlayManager.Start();
            }
        }

        public void PauseAllQueue()
        {
            foreach (PatrolQueue queue in queues)
            {
                queue.PlayManager.Pause();
            }
        }

        public void StopAllQueue()
        {
            foreach (PatrolQueue queue in queues)
            {
                queue.PlayManager.Stop();
            }
        }
        #endregion

        #region 摄像机
        /// <summary>
        /// 选择队列轮流播放的摄像机
        /// </summary>
        public void EditCamera()
        {
            PatrolQueue queue = selectedItem as PatrolQueue;
            if (queue == null)
            {
                return;
            }
            using (PatrolCameraForm form = new PatrolCameraForm(queue.PatrolCameraList))
            {
                if (form.ShowDialog(WorkbenchSingleton.MainForm) != DialogResult.OK)
                {
                    return;
                }
                // The form's list replaces the queue's cameras only when the dialog returns OK.
                queue.PatrolCameraList = form.Cameras;
            }
            queue.Save();
            OnSelectedItemChanged();
        }

        /// <summary>
        /// 从队列中删除列表里选中的摄像机
        /// </summary>
        public void DeleteCamera()
        {
            PatrolQueue queue = selectedItem as PatrolQueue;
            // Only cameras flagged IsSelected are removed, and the save and notification happen
            // only when at least one was removed.
            if (queue != null && queue.PatrolCameraList.RemoveAll(delegate(PatrolCamera c) { return c.IsSelected; }) > 0)
            {
                queue.Save();
                OnSelectedItemChanged();
            }
        }

        /// <summary>
        /// 设置队列的巡视间隔（秒）
        /// </summary>
        public void SetInterval()
        {
            PatrolQueue queue = selectedItem as PatrolQueue;
            if (queue == null)
            {
                return;
            }
            string text = MessageService.ShowInputBox(ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.TimerLabel"), "30 - 90000", queue.PatrolInterval.ToString());
            int seconds;
            // Input that is cancelled, not a number, or outside 30 to 90000 is ignored without a
            // message. A valid value is saved, but no SelectedItemChanged is raised.
            if (int.TryParse(text, out seconds) && seconds >= 30 && seconds <= 90000)
            {
                queue.PatrolInterval = seconds;
                queue.Save();
            }
        }
        #endregion
    }
}
