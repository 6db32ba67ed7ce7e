/*
 * Renders a skinned, animated model and tests rays against its posed triangles. Draw takes the
 * current bone palette from animationPlayer and passes it, with the world matrix and the camera's
 * combined view-projection, to every mesh effect under the technique that TechniqueSelection
 * chose. For picking, ModelRayTriangleCollision first screens each collision mesh with a
 * bounding-sphere test. It then calls MeshRayTriangleCollision, which skins each stored triangle
 * with GetSkinTransforms, builds the triangle's plane and checks the ray hit point against it. The
 * collision fields are scratch values that every triangle test overwrites.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using fernEngine.camera;
using fernEngine.physics.skinnedModel;

namespace fernEngine.physics
{
   public class FernAnimModel : BasicModel
   {
       /// <summary>
       /// Supplies the bone matrices for both Draw and GetSkinTransforms; while it is null, Draw
       /// returns without rendering.
       /// </summary>
       protected AnimationPlayer animationPlayer;

       /// <summary>
       /// Used by Draw to look up the effect technique by name, so it must match a technique
       /// defined in every mesh effect.
       /// </summary>
       protected string techniqueName;
       protected ModelAnimTechnique technique;

       protected Texture2D bumpMap;

       #region Shadow Fields

       protected Matrix shadow;
       protected float shadowAlpha;

       #endregion Shadow Fields

       #region Geometry Collision

       /// <summary>
       /// Scratch values for MeshRayTriangleCollision, rewritten for each triangle, so two
       /// collision calls on one instance must not run at the same time.
       /// </summary>
       float distanceOnRay;
       Vector3 intersectionPoint = Vector3.Zero;

       Matrix skinTransform0 = new Matrix();
       Matrix skinTransform1 = new Matrix();
       Matrix skinTransform2 = new Matrix();

       Vector3 transP0;
       Vector3 transP1;
       Vector3 transP2;

       Plane plane = new Plane();
       Vector3 ab = Vector3.Zero;
       Vector3 ac = Vector3.Zero;
       Vector3 planeNormal = Vector3.Zero;
       float planeNormalLenght;
       float planeD;

       Matrix bufferMat = new Matrix();

       #endregion

       protected Matrix[] shadowBones = null;

       /// <summary>
       /// Starts in Basic so that techniqueName is set before the first Draw.
       /// </summary>
       public FernAnimModel(Game game) : base(game)
       {
           TechniqueSelection(ModelAnimTechnique.Basic);
       }

       public void TechniqueSelection(ModelAnimTechnique tech)
       {
           technique = tech;

           // ModelAnimTechnique.vertexLighting has no case here, so selecting it leaves
           // techniqueName at its previous value.
           switch (technique)
           {
               case ModelAnimTechnique.Basic:
                   techniqueName = "Basic";
                   break;
               case ModelAnimTechnique.Velvet:
                   techniqueName = "Velvet";
                   InitVelvet();
                   break;
               case ModelAnimTechnique.Defuse:
                   techniqueName = "Defuse";
                   break;
               case ModelAnimTechnique.Bump:
                   techniqueName = "Bump";
                   break;
               case ModelAnimTechnique.Spec:
                   techniqueName = "Spec";
                   break;
               case ModelAnimTechnique.BumpSpec:
                   techniqueName = "BumpSpec";
                   break;
               case ModelAnimTechnique.CustomColor:
                   techniqueName = "CustomColor";
                   break;

           }

       }

       public override void Update(Camera camera, GameTime gameTime)
       {

       }

       public override void DrawShadowMap(Camera camera, bool PCFSM)
       {
           return;
       }

       public override void Draw(Camera camera)
       {
           if (animationPlayer == null)
               return;
           // The palette is fetched once per draw and shared by every mesh and effect below.
           Matrix[] bones = animationPlayer.GetSkinTransforms();
           Matrix view = camera.view;
           Matrix projection = camera.projection;
           foreach (ModelMesh mesh in model.Meshes)
           {


               foreach (Effect currentEffect in mesh.Effects)
               {

                   // The technique is reassigned on every draw, so a later TechniqueSelection call
                   // takes effect on the next frame.
                   currentEffect.CurrentTechnique = currentEffect.Techniques[techniqueName];

                   ///ogreMaterial effect parameters
                   currentEffect.Parameters["Bones"].SetValue(bones);
                   currentEffect.Parameters["World"].SetValue(world);

                   currentEffect.Parameters["ViewProjection"].SetValue(camera.cameraSight.Matrix);

               }

               mesh.Draw();


           }

       }

       #region Setting Shader Technique        

       protected void InitVelvet()
       {
       }

       protected void HLSL_Bump(Effect currentEffect)
       {

           if (bumpMap == null)
               return;

           currentEffect.Parameters["N_Texture"].SetValue(bumpMap);
           return;

       }


       protected void HLSL_Normal(Effect currentEffect)
       {
       }

       protected void HLSL_Velvet(Effect currentEffect, Camera camera)
       {
       }

       #endregion

      
       /// <summary>
       /// 求 Skin Transform (用點的權重與其相關骨頭位置加權混合而成)
       /// </summary>
       /// <param name="blendIndice">最多影響4塊骨頭</param>
       /// <param name="blendWeight">點與該骨頭連結強度與長度的加權</param>
       /// <param name="skinTransform">回傳結果</param>
       protected void GetSkinTransforms(ref Vector4 blendIndice, ref Vector4 blendWeight, ref Matrix skinTransform)
       {
           // Zeroing is required because each weighted bone is added into skinTransform; without
           // it, the caller's previous value would leak into the sum.
           Matrix[] bones = animationPlayer.GetSkinTransforms();
           skinTransform.M11 = 0;
           skinTransform.M12 = 0;
           skinTransform.M13 = 0;
           skinTransform.M14 = 0;
           skinTransform.M21 = 0;
           skinTransform.M22 = 0;
           skinTransform.M23 = 0;
           skinTransform.M24 = 0;
           skinTransform.M31 = 0;
           skinTransform.M32 = 0;
           skinTransform.M33 = 0;
           skinTransform.M34 = 0;
           skinTransform.M41 = 0;
           skinTransform.M42 = 0;
           skinTransform.M43 = 0;
           skinTransform.M44 = 0;
           // Linear blend skinning sums each bone times its weight. For example, with weights 0.75
           // and 0.25 on bones a and b and zero on the rest, the result is 0.75·Ba + 0.25·Bb,
           // which is then carried into world space.
           Matrix.Multiply(ref bones[(int)blendIndice.X], blendWeight.X, out bufferMat);
           Matrix.Add(ref bufferMat, ref skinTransform, out skinTransform);
           Matrix.Multiply(ref bones[(int)blendIndice.Y], blendWeight.Y, out bufferMat);
           Matrix.Add(ref bufferMat, ref skinTransform, out skinTransform);
           Matrix.Multiply(ref bones[(int)blendIndice.Z], blendWeight.Z, out bufferMat);
           Matrix.Add(ref bufferMat, ref skinTransform, out skinTransform);
           Matrix.Multiply(ref bones[(int)blendIndice.W], blendWeight.W, out bufferMat);
           Matrix.Add(ref bufferMat, ref skinTransform, out skinTransform);
           Matrix.Multiply(ref skinTransform, ref world, out skinTransform);
       }

       public override bool MeshRayTriangleCollision(ModelMesh mesh, Ray ray, ref float distanceRet)
       {

           bool collis = false;

           // The mesh Tag must hold a TriangleBlend array, with points, blend indices and weights
           // for each of the three corners.
           TriangleBlend[] triangleBlends = (TriangleBlend[])mesh.Tag;

           foreach (TriangleBlend blend in triangleBlends)
           {
               // Each corner has its own bone indices and weights, so each one gets its own
               // blended matrix before it is transformed.
               GetSkinTransforms(ref blend.blendIndices[0], ref blend.blendWeights[0], ref skinTransform0);
               GetSkinTransforms(ref blend.blendIndices[1], ref blend.blendWeights[1], ref skinTransform1);
               GetSkinTransforms(ref blend.blendIndices[2], ref blend.blendWeights[2], ref skinTransform2);

               Vector3.Transform(ref blend.points[0], ref skinTransform0, out transP0);
               Vector3.Transform(ref blend.points[1], ref skinTransform1, out transP1);
               Vector3.Transform(ref blend.points[2], ref skinTransform2, out transP2);

               ab.X = transP1.X - transP0.X;
               ab.Y = transP1.Y - transP0.Y;
               ab.Z = transP1.Z - transP0.Z;

               ac.X = transP2.X - transP0.X;
               ac.Y = transP2.Y - transP0.Y;
               ac.Z = transP2.Z - transP0.Z;

               // The cross product ab × ac gives the unnormalized triangle normal. Its length is
               // used below to scale both the normal and D to unit form, so RayPlaneIntersection
               // receives a normalized plane.
               planeNormal.X = ab.Y * ac.Z - ab.Z * ac.Y;
               planeNormal.Y = ab.Z * ac.X - ab.X * ac.Z;
               planeNormal.Z = ab.X * ac.Y - ab.Y * ac.X;

               planeNormalLenght = planeNormal.Length();

               // D is chosen so that the plane passes through transP0, because dot(normal,
               // transP0) + D equals 0.
               planeD = -transP0.X * planeNormal.X - transP0.Y * planeNormal.Y - transP0.Z * planeNormal.Z;

               plane.Normal.X = planeNormal.X / planeNormalLenght;
               plane.Normal.Y = planeNormal.Y / planeNormalLenght;
               plane.Normal.Z = planeNormal.Z / planeNormalLenght;
               plane.D = planeD / planeNormalLenght;

               distanceOnRay = RayPlaneIntersection(ref ray, ref plane);
               intersectionPoint.X = ray.Position.X + distanceOnRay * ray.Direction.X;
               intersectionPoint.Y = ray.Position.Y + distanceOnRay * ray.Direction.Y;
               intersectionPoint.Z = ray.Position.Z + distanceOnRay * ray.Direction.Z;

               if (PointInsideTriangle(ref transP0, ref transP1, ref transP2, ref intersectionPoint))
               {
                   // object in opposite diretion
                   if (distanceOnRay < 0)
                       continue;
                   // A distanceRet of 0 means no hit has been recorded yet, which is why callers
                   // reset it to 0 first. Later hits keep the smaller distance: hits at 5 and then
                   // 3 leave 3.
                   if (distanceRet == 0)
                       distanceRet = distanceOnRay;
                   else if (distanceOnRay < distanceRet)
                       distanceRet = distanceOnRay;
                   collis = true;
               }
           }
           return collis;
       }
       
       public override bool ModelRayTriangleCollision(Ray ray, ref float distanceRet)
       {
           // The zero reset marks that no hit has been found for MeshRayTriangleCollision.
           distanceRet = 0;
           bool collis = false;

           foreach (ModelMesh mesh in collisModel.Meshes)
           {
               // This cheap sphere test writes into distanceRet, so the value is cleared again
               // before the triangle test.
               if (RayBoundingSphereMeshIntersection(ray, mesh, ref distanceRet))
               {
                   distanceRet = 0;
                   collis = MeshRayTriangleCollision(mesh, ray, ref distanceRet); // 耗時
                   if (collis)
                   {
                       // The search stops at the first mesh with a triangle hit, so the distance
                       // is the nearest one within that mesh only, not across all meshes.
                       break;
                   }
               }
           }
           return collis;
       }
       
       /// <summary>
       /// 延伸版 Collision
       /// </summary>
       public override bool ModelRayTriangleCollision(Ray ray, ref float distanceRet, float distanceCover, ref bool rayTriNotCollis)
       {
           distanceRet = 0;
           rayTriNotCollis = false;
           bool collis = false;

           foreach (ModelMesh mesh in collisModel.Meshes)
           {
               if (RayBoundingSphereMeshIntersection(ray, mesh, ref distanceRet))
               {
                   // A sphere that is hit farther than distanceCover ends the whole search, not
                   // just this mesh. In that case distanceRet is left holding that sphere
                   // distance.
                   if (distanceRet > distanceCover)
                   {
                       break;
                   }
                   else
                   {
                       distanceRet = 0;
                       collis = MeshRayTriangleCollision(mesh, ray, ref distanceRet);
                       if (collis)
                       {
                           break;
                       }
                       else
                       {
                           // The flag stays true even if a later mesh then hits, so it reports
                           // that at least one nearby sphere was hit without a triangle hit.
                           rayTriNotCollis = true;
                       }
                   }
               }
           }
           return collis;
       }
   }

   /// <summary>
   /// Each value except vertexLighting maps to a technique name string in TechniqueSelection.
   /// </summary>
   public enum ModelAnimTechnique : short
   {
       Basic = 0,
       Velvet,
       Defuse,
       Bump,
       Spec,
       BumpSpec,
       CustomColor,
       vertexLighting
   }

   public enum Technique
   {
       Basic = 0,
       Bump,
       CustomColor,
       Velvet,
       BasicAlpha,
       TextureColorLitMLT_Arr1,
       TextureColorLitMLT_Arr1_AlphaBlen_NotRS,
       Custom
   }
}
