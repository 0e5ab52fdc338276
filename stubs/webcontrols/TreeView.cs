// Stand-in for the TreeView of the old Internet Explorer WebControls
// (Microsoft.Web.UI.WebControls.dll: TreeView, TreeNode, TreeNodeCollection,
// TreeViewSelectEventArgs, SelectEventHandler), which is not available.
// Only the members the pages call. The tree renders as nested lists: a node with a
// NavigateUrl is a link opening in its Target (else the TreeView's Target), other nodes are
// plain clickable entries; nodes with children get a +/- toggle and start open when
// Expanded (or when they hold the selected node).
// Selection works as in the IE control's uplevel mode: a click records the node's index
// ("0.1.2", child positions from the top) in a hidden field named after the control, and
// the next postback (e.g. a button) sets SelectedNodeIndex (default "0", the first
// top-level node) and raises SelectedIndexChange before the button's Click. With
// AutoPostBack="true" a click on a node without NavigateUrl posts back at once
// (__doPostBack(UniqueID, index) works too). The nodes (Text, NodeData, NavigateUrl, Target,
// ImageUrl, Expanded, children) are kept in ViewState, so a page that builds the tree only
// when !IsPostBack still finds them with GetNodeFromIndex on a postback.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Web.UI.WebControls
{
    public delegate void SelectEventHandler(object sender, TreeViewSelectEventArgs e);

    public class TreeViewSelectEventArgs : EventArgs
    {
    }

    public class TreeNode
    {
        private readonly TreeNodeCollection nodes;
        internal TreeNodeCollection Owner;

        public TreeNode()
        {
            nodes = new TreeNodeCollection(this);
            Text = "";
            NodeData = "";
            NavigateUrl = "";
            Target = "";
            ImageUrl = "";
        }

        /// <summary>What the node shows; HTML, written as given.</summary>
        public string Text { get; set; }
        public string NodeData { get; set; }
        public string NavigateUrl { get; set; }
        public string Target { get; set; }
        public string ImageUrl { get; set; }
        public bool Expanded { get; set; }

        public TreeNodeCollection Nodes { get { return nodes; } }

        /// <summary>The node's index ("0.1.2"), or "" while it is in no tree.</summary>
        public string GetNodeIndex()
        {
            if (Owner == null)
                return "";
            string index = Owner.IndexOf(this).ToString();
            if (Owner.ParentNode == null)
                return index;
            string parentIndex = Owner.ParentNode.GetNodeIndex();
            return parentIndex == "" ? "" : parentIndex + "." + index;
        }

        internal object SaveState()
        {
            return new object[] { Text, NodeData, NavigateUrl, Target, ImageUrl, Expanded, nodes.SaveState() };
        }

        internal void LoadState(object state)
        {
            object[] s = (object[])state;
            Text = (string)s[0];
            NodeData = (string)s[1];
            NavigateUrl = (string)s[2];
            Target = (string)s[3];
            ImageUrl = (string)s[4];
            Expanded = (bool)s[5];
            nodes.LoadState(s[6]);
        }
    }

    public class TreeNodeCollection : IEnumerable
    {
        private readonly List<TreeNode> list = new List<TreeNode>();
        internal readonly TreeNode ParentNode;

        internal TreeNodeCollection(TreeNode parentNode)
        {
            ParentNode = parentNode;
        }

        public int Count { get { return list.Count; } }

        public TreeNode this[int index] { get { return list[index]; } }

        public void Add(TreeNode node)
        {
            node.Owner = this;
            list.Add(node);
        }

        public void Clear()
        {
            foreach (TreeNode node in list)
                node.Owner = null;
            list.Clear();
        }

        public int IndexOf(TreeNode node)
        {
            return list.IndexOf(node);
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        internal object SaveState()
        {
            object[] state = new object[list.Count];
            for (int i = 0; i < list.Count; i++)
                state[i] = list[i].SaveState();
            return state;
        }

        internal void LoadState(object state)
        {
            Clear();
            object[] s = state as object[];
            if (s == null)
                return;
            foreach (object nodeState in s)
            {
                TreeNode node = new TreeNode();
                node.LoadState(nodeState);
                Add(node);
            }
        }
    }

    public class TreeView : WebControl, IPostBackDataHandler, IPostBackEventHandler
    {
        private const string Script =
            "<style type=\"text/css\">.tvsel{background:#316ac5;color:#fff}" +
            ".tvtree ul{list-style:none;margin:0;padding-left:16px}.tvtog{cursor:pointer;display:inline-block;width:12px}</style>\n" +
            "<script type=\"text/javascript\">\n" +
            "function tvSel(id,idx,a){document.getElementById(id+'_sel').value=idx;" +
            "var as=document.getElementById(id).getElementsByTagName('a');" +
            "for(var i=0;i<as.length;i++)if(as[i].className=='tvsel')as[i].className='';a.className='tvsel';return true;}\n" +
            "function tvTog(s){var l=s.parentNode.getElementsByTagName('ul')[0];if(!l)return;" +
            "var o=l.style.display=='none';l.style.display=o?'':'none';s.innerHTML=o?'-':'+';}\n" +
            "</script>\n";

        private static readonly object EventSelectedIndexChange = new object();
        private readonly TreeNodeCollection nodes = new TreeNodeCollection(null);

        public TreeView() : base(HtmlTextWriterTag.Div)
        {
        }

        public TreeNodeCollection Nodes { get { return nodes; } }

        /// <summary>Frame or window the nodes' links open in, unless a node names its own.</summary>
        public string Target
        {
            get { object o = ViewState["Target"]; return o == null ? "" : (string)o; }
            set { ViewState["Target"] = value; }
        }

        /// <summary>Index of the selected node ("0.1.2"); "0" (the first top-level node) by default.</summary>
        public string SelectedNodeIndex
        {
            get { object o = ViewState["SelectedNodeIndex"]; return o == null ? "0" : (string)o; }
            set { ViewState["SelectedNodeIndex"] = value; }
        }

        /// <summary>When true, a click on a node without NavigateUrl posts back at once.</summary>
        public bool AutoPostBack
        {
            get { object o = ViewState["AutoPostBack"]; return o != null && (bool)o; }
            set { ViewState["AutoPostBack"] = value; }
        }

        public event SelectEventHandler SelectedIndexChange
        {
            add { Events.AddHandler(EventSelectedIndexChange, value); }
            remove { Events.RemoveHandler(EventSelectedIndexChange, value); }
        }

        /// <summary>The node at an index such as "0.1.2", or null when there is none.</summary>
        public TreeNode GetNodeFromIndex(string index)
        {
            if (index == null || index == "")
                return null;
            TreeNodeCollection level = nodes;
            TreeNode node = null;
            foreach (string part in index.Split('.'))
            {
                int i;
                if (level == null || !int.TryParse(part, out i) || i < 0 || i >= level.Count)
                    return null;
                node = level[i];
                level = node.Nodes;
            }
            return node;
        }

        protected virtual void OnSelectedIndexChange(TreeViewSelectEventArgs e)
        {
            SelectEventHandler handler = (SelectEventHandler)Events[EventSelectedIndexChange];
            if (handler != null)
                handler(this, e);
        }

        private bool Select(string index)
        {
            string current = SelectedNodeIndex;
            if (index == null || index == current || GetNodeFromIndex(index) == null)
                return false;
            SelectedNodeIndex = index;
            return true;
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            return Select(postCollection[postDataKey]);
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            OnSelectedIndexChange(new TreeViewSelectEventArgs());
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            if (Select(eventArgument))
                OnSelectedIndexChange(new TreeViewSelectEventArgs());
        }

        protected override object SaveViewState()
        {
            return new object[] { base.SaveViewState(), nodes.SaveState() };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] state = savedState as object[];
            if (state == null || state.Length != 2)
            {
                base.LoadViewState(savedState);
                return;
            }
            base.LoadViewState(state[0]);
            nodes.LoadState(state[1]);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page == null)
                return;
            Page.ClientScript.RegisterClientScriptBlock(typeof(TreeView), "tv", Script, false);
            if (AutoPostBack)
                Page.ClientScript.GetPostBackEventReference(this, "");
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass == "" ? "tvtree" : CssClass + " tvtree");
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"hidden\" name=\"" + UniqueID + "\" id=\"" + ClientID + "_sel\" value=\""
                + HttpUtility.HtmlAttributeEncode(SelectedNodeIndex) + "\" />");
            RenderNodes(writer, nodes, "", true);
        }

        private void RenderNodes(HtmlTextWriter writer, TreeNodeCollection level, string prefix, bool open)
        {
            if (level.Count == 0)
                return;
            writer.Write(open ? "<ul>" : "<ul style=\"display:none\">");
            string selected = SelectedNodeIndex;
            for (int i = 0; i < level.Count; i++)
            {
                TreeNode node = level[i];
                string index = prefix + i;
                bool hasChildren = node.Nodes.Count > 0;
                bool expanded = node.Expanded || selected.StartsWith(index + ".");
                writer.Write("<li>");
                if (hasChildren)
                    writer.Write("<span class=\"tvtog\" onclick=\"tvTog(this)\">" + (expanded ? "-" : "+") + "</span>");
                else
                    writer.Write("<span class=\"tvtog\"></span>");
                if (!string.IsNullOrEmpty(node.ImageUrl))
                    writer.Write("<img src=\"" + HttpUtility.HtmlAttributeEncode(node.ImageUrl) + "\" alt=\"\" style=\"width:16px;height:16px;border:0\" /> ");
                string select = "tvSel('" + ClientID + "','" + index + "',this)";
                writer.Write("<a");
                if (!string.IsNullOrEmpty(node.NavigateUrl))
                {
                    writer.Write(" href=\"" + HttpUtility.HtmlAttributeEncode(node.NavigateUrl) + "\"");
                    string target = string.IsNullOrEmpty(node.Target) ? Target : node.Target;
                    if (!string.IsNullOrEmpty(target))
                        writer.Write(" target=\"" + HttpUtility.HtmlAttributeEncode(target) + "\"");
                    writer.Write(" onclick=\"" + select + "\"");
                }
                else if (AutoPostBack && Page != null)
                {
                    writer.Write(" href=\"#\" onclick=\"" + select + ";"
                        + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackEventReference(this, index)) + ";return false;\"");
                }
                else
                {
                    writer.Write(" href=\"#\" onclick=\"" + select + ";return false;\"");
                }
                writer.Write(" id=\"" + ClientID + "_n" + index + "\"");
                if (index == selected)
                    writer.Write(" class=\"tvsel\"");
                writer.Write(">" + node.Text + "</a>");
                RenderNodes(writer, node.Nodes, index + ".", expanded);
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }
    }
}
