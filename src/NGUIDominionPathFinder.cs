/*
 * Finds a path between two dominion nodes with a breadth-first search that compares nodes by
 * nodeIndex. Neighbors are cloned as they are reached, and parent links are set on those clones,
 * so the graph's own nodes are not changed by the search. Because the open list is first-in,
 * first-out, the path found uses the fewest steps. The result is stored finish-first and read
 * through GetPathNodeList or ToString.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUIDominionPathFinder
{
    #region [b][Node][/b]
    /// <summary>
    /// The four properties are other names for nodeIndex and the neighbor set.
    /// </summary>
    public class DominionNode
    {
        public int                  nodeIndex;
        public DominionNode         parent;
        public HashSet<DominionNode> neighborDominionNode = new HashSet<DominionNode>();
        public int _index { get { return nodeIndex; } set { nodeIndex = value; } }
        public int index { get { return nodeIndex; } set { nodeIndex = value; } }
        public HashSet<DominionNode> bridgeSet { get { return neighborDominionNode; } }
        public HashSet<DominionNode> nodes { get { return neighborDominionNode; } }

        /// <summary>
        /// Shallow copy: the clone shares the same neighbor set, so changing it through either node
        /// changes both.
        /// </summary>
        public DominionNode Clone()
        {
            DominionNode node = new DominionNode();
            node.nodeIndex = this.nodeIndex;
            node.parent = this.parent;
            node.neighborDominionNode = this.neighborDominionNode;

            return node;
        }
    }
    #endregion

    protected List<DominionNode> m_listOpen;
    protected List<DominionNode> m_listClose;

    protected DominionNode m_startNode;
    protected DominionNode m_finalNode;

    protected List<DominionNode> m_listResultPath;

    #region [G][FindPath][/G]
    /// <summary>
    /// Gives each search new open, closed and result lists.
    /// </summary>
    public void Initialize()
    {
        m_listOpen = null;
        m_listClose = null;
        m_listResultPath = null;
        m_listOpen = new List<DominionNode>();
        m_listClose = new List<DominionNode>();
        m_listResultPath = new List<DominionNode>();
    }

    public bool FindPath(DominionNode nodeStart, DominionNode nodeFinish)
    {
        if (nodeStart == null || nodeFinish == null)
        {
            return false;
        }

        Initialize();

        // Only the start clone enters the open list; the finish clone is kept for ToString.
        m_startNode = nodeStart.Clone();
        m_finalNode = nodeFinish.Clone();

        List<DominionNode> listNeighbor = new List<DominionNode>();

        DominionNode tmpNode = m_startNode;
        m_listOpen.Add(tmpNode);

        while (true)
        {
            if (m_listOpen.Count == 0)
            {
                break;
            }

            // Removing from the front and adding at the end makes the search breadth-first.
            tmpNode = m_listOpen[0];
            m_listOpen.RemoveAt(0);

            // On a match, the parent chain is followed back to the start, so the list runs finish
            // first.
            if (nodeFinish.nodeIndex == tmpNode.nodeIndex)
            {
                while (tmpNode != null)
                {
                    m_listResultPath.Add(tmpNode);
                    tmpNode = tmpNode.parent;
                }

                return true;
            }

            m_listClose.Add(tmpNode);

            listNeighbor.Clear();
            CollectNeighborNode(tmpNode, ref listNeighbor);

            foreach (DominionNode pCurNeighbor in listNeighbor)
            {
                // Nodes already expanded are skipped.
                if (FindCloseNode(pCurNeighbor) == true)
                {
                    continue;
                }

                pCurNeighbor.parent = tmpNode;
                InsertOpenNode(pCurNeighbor);
            }
        }

        // An empty open list means the finish can't be reached; the result list stays empty.
        return false;
    }

    public List<DominionNode> GetPathNodeList()
    {
        return m_listResultPath;
    }
    #endregion

    #region [G][Support Method][/G]
    void CollectNeighborNode(DominionNode pCheckNode, ref List<DominionNode> vNodeVec)
    {
        foreach (DominionNode neighbor in pCheckNode.neighborDominionNode)
        {
            // Each neighbor is cloned here, so setting its parent does not touch the graph.
            vNodeVec.Add(neighbor.Clone());
        }
    }

    /// <summary>
    /// A node already waiting keeps its copy, which was reached in no more steps; the newer copy is
    /// not queued.
    /// </summary>
    void InsertOpenNode(DominionNode newNode)
    {
        for (int a = 0; a < m_listOpen.Count; ++a)
        {
            if (m_listOpen[a].nodeIndex == newNode.nodeIndex)
            {
                return;
            }
        }

        m_listOpen.Add(newNode);
    }

    /// <summary>
    /// Linear search of the closed list by index.
    /// </summary>
    bool FindCloseNode(DominionNode findNode)
    {
        for (int a = 0; a < m_listClose.Count; ++a)
        {
            if (m_listClose[a].nodeIndex == findNode.nodeIndex)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    public override string ToString()
    {
        if (m_startNode == null || m_finalNode == null || m_listResultPath == null)
        {
            return "No Init";
        }

        string strPathDebug = string.Format("FindNode({0},{1}) = ", this.m_startNode.nodeIndex, this.m_finalNode.nodeIndex);
        if (m_listResultPath.Count == 0)
        {
            strPathDebug += "NULL";
        }
        else
        {
            // Reads the list backwards so the text runs from start to finish, such as
            // "FindNode(1,4) = 1 => 2 => 4".
            for (int i = m_listResultPath.Count - 1; i >= 0; --i)
            {
                strPathDebug += m_listResultPath[i].nodeIndex;
                if (i != 0)
                {
                    strPathDebug += " => ";
                }
            }
        }

        return strPathDebug;
    }    
}
