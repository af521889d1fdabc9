/*
 * Builds a pool of hidden ball objects for each normal tile color when the component starts, and
 * empties the pool when it stops. OnStart first turns each entry of TileCategory.Normal into a
 * template name. For each name it then creates maxBall instances, lays them out in rows above the
 * board, deactivates them and appends them to the list stored under that name in the static
 * ballPool. The two name lists are working state for that pass only and are cleared right after
 * it, while the balls stay reachable through the static dictionary.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.Spawning
{
    [Component("Scripts/Spawning/Spawn Pool")]
    public class SpawnPool : Component, IFastAccess
    {
        /// <summary>
        /// Static, so every SpawnPool shares one pool keyed by template name; CreateBall expects a
        /// list to exist under each name already, since the Dictionary indexer throws
        /// KeyNotFoundException for a missing key.
        /// </summary>
        public static Dictionary<string, List<GameObject>> ballPool;
        private List<string> ballsTemplateName = new List<string>();
        private List<string> ballsColor = new List<string>();
        /// <summary>
        /// Number of balls made per template; its integer square root is the row width, e.g. 9
        /// gives rows of 3.
        /// </summary>
        private int maxBall;

        public override void OnStart()
        {
            PopulateBallsColor();
            CreateBallPool();

            ballsColor.Clear();
            ballsTemplateName.Clear();
        }

        private void PopulateBallsColor()
        {
            for (int i = 0; i < TileCategory.Normal.Count; i++)
            {
                string ballColorSubstring = Constants.NormalTilePrefix + TileCategory.Normal[i] + Constants.TileSuffix;
                ballsColor.Add(ballColorSubstring);
            }
        }
        
        private void CreateBallPool()
        {
            foreach (var ballColor in ballsColor)
            {
                ballsTemplateName.Add(ballColor);
                CreateBall(ballColor);
            }
        }
        
        private void CreateBall(string templateName)
        {
            // Set dimension
            int dim = (int)Math.Sqrt(maxBall);
            Point position = GameManager.Instance.GetComponent<BoardController>().GetBottomLeftTilePosition();
            position = position - new Point(0.3f, 0.3f);
            Angle angle = new Angle();
            position = Point.Rotate(position, new Vector2(), angle);
            Point offset = new Point();
            // A -0.06 nudge is added to the first ball only when the pool's existing count for
            // this template, divided by the row width, is even; it is reset to zero right after
            // that ball.
            if ((ballPool[templateName].Count / dim) % 2 == 0)
            {
                offset.X = -0.06f;
            }
            position.Y += GameManager.Instance.boardSizeY + 0.2f; // Offset Y
            for (int ballIndex = 0; ballIndex < maxBall; ballIndex++)
            {
                position.X += 0.6f / 4f + offset.X;
                GameObject ball = CaptainPlanet.Instance.Instantiate(templateName, position);
                ball.SetActive(false);
                offset.X = 0f;
                // After every dim balls a new row starts 0.6 higher with X reset to 0, so with dim
                // 3 the ball at index 3 lands at X 0.15 on the second row.
                if ((ballIndex + 1) % dim == 0)
                {
                    position.Y += 0.6f;
                    position.X = 0;
                }
                ballPool[templateName].Add(ball);
            }
        }

        private void ClearData()
        {
            ballsColor.Clear();
            ballsTemplateName.Clear();
            foreach (var ballList in ballPool.Values)
            {
                ballList.Clear();
            }
            ballPool.Clear();
        }

        public override void OnStop()
        {
            ClearData();
        }
    }
}
