using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// A bubble's coroutine waits on game time: the speech bubble shows its emoji only after the
        /// delay, then the next one after its show time.
        /// </summary>
        [Fact]
        public void BubbleCoroutineWaitsOnGameTime()
        {
            TestHost.FreshStart();
            var bubble = SceneBuilder.Create<BubbleBehaviour>("Bubble");
            PlayerLoop.RunFrame();
            Assert.True(bubble.EmojiSprites.Length >= 2);

            bubble.StartCoroutine(bubble.DisplayBubble("1:2:0-0:1|1:1"));
            Assert.Same(bubble.ThoughtSprite, bubble.Balloon.sprite);

            PlayerLoop.RunSeconds(1.9f);
            Assert.Null(bubble.Emoji.sprite);
            PlayerLoop.RunSeconds(0.2f);
            Assert.Same(bubble.EmojiSprites[0], bubble.Emoji.sprite);
            PlayerLoop.RunSeconds(1f);
            Assert.Same(bubble.EmojiSprites[1], bubble.Emoji.sprite);
        }
    }
}
