using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Doodleman.Screens
{
    /// <summary>
    /// Draws coloured lines or triangles given in screen pixels: Begin, AddVertex for each point,
    /// then End draws them all in one call.
    /// </summary>
    public class PrimitiveBatch
    {
        GraphicsDevice device;
        BasicEffect effect;
        VertexPositionColor[] vertices = new VertexPositionColor[64];
        int vertexCount;
        PrimitiveType primitiveType;

        public PrimitiveBatch(GraphicsDevice device)
        {
            this.device = device;
            effect = new BasicEffect(device);
            effect.VertexColorEnabled = true;
        }

        public void Begin(PrimitiveType primitiveType)
        {
            this.primitiveType = primitiveType;
            vertexCount = 0;
            // Pixel coordinates with the origin at the top left, as SpriteBatch uses.
            effect.Projection = Matrix.CreateOrthographicOffCenter(0, device.Viewport.Width, device.Viewport.Height, 0, 0, 1);
        }

        public void AddVertex(Vector2 position, Color color)
        {
            if (vertexCount == vertices.Length)
                Array.Resize(ref vertices, vertices.Length * 2);
            vertices[vertexCount++] = new VertexPositionColor(new Vector3(position, 0), color);
        }

        public void End()
        {
            int primitiveCount = primitiveType == PrimitiveType.LineList ? vertexCount / 2 : vertexCount / 3;
            if (primitiveCount == 0)
                return;

            // The colours are not premultiplied, so their alpha fades the figure.
            device.BlendState = BlendState.NonPremultiplied;
            effect.CurrentTechnique.Passes[0].Apply();
            device.DrawUserPrimitives(primitiveType, vertices, 0, primitiveCount);
        }
    }
}
