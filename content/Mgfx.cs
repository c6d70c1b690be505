using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework.Graphics;

namespace ContentBuilder
{
    /// <summary>
    /// Writes a MonoGame effect binary (MGFX version 11, OpenGL profile) whose shaders are GLSL
    /// 1.10 text. Parameters are declared first. Each shader then names the parameters it reads;
    /// the writer packs them into one vec4 uniform array (one constant buffer) per shader and
    /// puts in front of the shader text the declarations and a #define per parameter name:
    ///   scalar  N -> array[r].x        vector N -> array[r].xy / .xyz / array[r]
    ///   float4x4 N -> mat4(4 registers) float3x3 N -> mat3(3 registers)
    ///   array of scalars or vectors: N(i)      array of matrices: N(i, k) = register k of element i
    /// Matrices are uploaded transposed, so "vec4(p, 1.0) * World" is XNA's Transform(p, World).
    /// Vertex shaders get "attribute vec4" declarations and a PosFixup() to call last in main().
    /// </summary>
    class Mgfx
    {
        const byte ClassScalar = 0;
        const byte ClassVector = 1;
        const byte ClassMatrix = 2;
        const byte ClassObject = 3;
        const byte TypeBool = 1;
        const byte TypeSingle = 3;
        const byte TypeTexture2D = 7;

        class Parameter
        {
            public string Name;
            public byte Class;
            public byte Type;
            public int Rows;
            public int Columns;
            public int Elements;
            public float[] Value;

            /// <summary>
            /// Registers (vec4) taken by one element: a matrix takes one per column.
            /// </summary>
            public int Registers
            {
                get { return Class == ClassMatrix ? Columns : Rows; }
            }
        }

        class Shader
        {
            public bool IsVertex;
            public string Code;
            public int ConstantBuffer = -1;
            public List<KeyValuePair<string, int>> Samplers = new List<KeyValuePair<string, int>>();
            public List<int> SamplerParameters = new List<int>();
            public List<string> AttributeNames = new List<string>();
            public List<VertexElementUsage> AttributeUsages = new List<VertexElementUsage>();
            public List<int> AttributeIndices = new List<int>();
        }

        class ConstantBuffer
        {
            public string Name;
            public int Size;
            public List<int> Parameters = new List<int>();
            public List<int> Offsets = new List<int>();
        }

        readonly List<Parameter> parameters = new List<Parameter>();
        readonly List<Shader> shaders = new List<Shader>();
        readonly List<ConstantBuffer> constantBuffers = new List<ConstantBuffer>();
        readonly List<string> techniques = new List<string>();
        readonly List<int[]> passes = new List<int[]>();

        #region Parameters

        void Add(string name, byte parameterClass, byte type, int rows, int columns, int elements, float[] value)
        {
            parameters.Add(new Parameter
            {
                Name = name,
                Class = parameterClass,
                Type = type,
                Rows = rows,
                Columns = columns,
                Elements = elements,
                Value = value,
            });
        }

        public void Float(string name, float value)
        {
            Add(name, ClassScalar, TypeSingle, 1, 1, 0, new float[] { value });
        }

        /// <summary>
        /// A bool: stored as one float (0 or 1) on OpenGL.
        /// </summary>
        public void Bool(string name)
        {
            Add(name, ClassScalar, TypeBool, 1, 1, 0, new float[1]);
        }

        public void Vector(string name, params float[] value)
        {
            Add(name, ClassVector, TypeSingle, 1, value.Length, 0, value);
        }

        /// <summary>
        /// A float4x4 (size 4) or float3x3 (size 3), identity by default.
        /// </summary>
        public void Matrix(string name, int size)
        {
            float[] value = new float[size * size];
            for (int i = 0; i < size; i++)
                value[i * size + i] = 1;
            Add(name, ClassMatrix, TypeSingle, size, size, 0, value);
        }

        /// <summary>
        /// An array of floats (size 1) or float2..float4 vectors.
        /// </summary>
        public void VectorArray(string name, int size, int count)
        {
            Add(name, size == 1 ? ClassScalar : ClassVector, TypeSingle, 1, size, count, new float[size]);
        }

        /// <summary>
        /// An array of float4x3 matrices (4 rows, 3 columns: 3 registers each), identity by default.
        /// </summary>
        public void Matrix4x3Array(string name, int count)
        {
            float[] value = new float[12];
            value[0] = value[5] = value[10] = 1;
            Add(name, ClassMatrix, TypeSingle, 4, 3, count, value);
        }

        public void Texture(string name)
        {
            Add(name, ClassObject, TypeTexture2D, 0, 0, 0, null);
        }

        int IndexOf(string name)
        {
            int index = parameters.FindIndex(p => p.Name == name);
            if (index < 0)
                throw new ArgumentException("Unknown parameter " + name);
            return index;
        }

        #endregion

        #region Shaders

        /// <summary>
        /// Adds a vertex shader. Attributes are given as (GLSL name, usage, usage index).
        /// </summary>
        public int VertexShader(string code, string[] uniforms, params (string Name, VertexElementUsage Usage, int Index)[] attributes)
        {
            Shader shader = new Shader { IsVertex = true };
            StringBuilder text = new StringBuilder();
            foreach (var attribute in attributes)
            {
                text.AppendLine("attribute vec4 " + attribute.Name + ";");
                shader.AttributeNames.Add(attribute.Name);
                shader.AttributeUsages.Add(attribute.Usage);
                shader.AttributeIndices.Add(attribute.Index);
            }
            text.AppendLine("uniform vec4 posFixup;");
            // MonoGame's y flip for render targets, half-pixel offset and D3D-to-GL depth range.
            text.AppendLine("void PosFixup()");
            text.AppendLine("{");
            text.AppendLine("    gl_Position.y = gl_Position.y * posFixup.y;");
            text.AppendLine("    gl_Position.xy += posFixup.zw * gl_Position.ww;");
            text.AppendLine("    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;");
            text.AppendLine("}");
            return AddShader(shader, "vs_uniforms_vec4", text.ToString(), code, uniforms);
        }

        /// <summary>
        /// Adds a pixel shader. Samplers are given as (GLSL sampler name, texture slot, texture
        /// parameter name).
        /// </summary>
        public int PixelShader(string code, string[] uniforms, params (string Name, int Slot, string Texture)[] samplers)
        {
            Shader shader = new Shader { IsVertex = false };
            StringBuilder text = new StringBuilder();
            foreach (var sampler in samplers)
            {
                text.AppendLine("uniform sampler2D " + sampler.Name + ";");
                shader.Samplers.Add(new KeyValuePair<string, int>(sampler.Name, sampler.Slot));
                shader.SamplerParameters.Add(IndexOf(sampler.Texture));
            }
            return AddShader(shader, "ps_uniforms_vec4", text.ToString(), code, uniforms);
        }

        int AddShader(Shader shader, string arrayName, string declarations, string code, string[] uniforms)
        {
            StringBuilder text = new StringBuilder();
            if (uniforms.Length > 0)
            {
                ConstantBuffer buffer = new ConstantBuffer { Name = arrayName };
                StringBuilder defines = new StringBuilder();
                int register = 0;
                foreach (string name in uniforms)
                {
                    int index = IndexOf(name);
                    Parameter p = parameters[index];
                    buffer.Parameters.Add(index);
                    buffer.Offsets.Add(register * 16);
                    defines.AppendLine("#define " + name + Define(p, arrayName, register));
                    register += p.Registers * Math.Max(1, p.Elements);
                }
                buffer.Size = register * 16;
                shader.ConstantBuffer = constantBuffers.Count;
                constantBuffers.Add(buffer);
                text.AppendLine("uniform vec4 " + arrayName + "[" + register + "];");
                text.Append(defines);
            }
            text.Append(declarations);
            text.Append(code);
            shader.Code = text.ToString();
            shaders.Add(shader);
            return shaders.Count - 1;
        }

        static string Define(Parameter p, string array, int r)
        {
            string swizzle = p.Columns == 4 ? "" : "xyzw".Substring(0, p.Columns);
            if (swizzle.Length > 0)
                swizzle = "." + swizzle;
            if (p.Elements > 0)
            {
                if (p.Class == ClassMatrix)
                    return "(i, k) " + array + "[" + r + " + " + p.Registers + " * (i) + (k)]";
                return "(i) " + array + "[" + r + " + (i)]" + swizzle;
            }
            if (p.Class == ClassMatrix)
            {
                string columns = "";
                for (int i = 0; i < p.Columns; i++)
                    columns += (i > 0 ? ", " : "") + array + "[" + (r + i) + "]" + (p.Rows == 4 ? "" : ".xyz");
                return " mat" + p.Columns + "(" + columns + ")";
            }
            return " " + array + "[" + r + "]" + swizzle;
        }

        /// <summary>
        /// Adds a technique of one pass. A pixel-shader-only pass (vertexShader -1) runs with the
        /// vertex shader already bound, e.g. SpriteBatch's.
        /// </summary>
        public void Technique(string name, int vertexShader, int pixelShader)
        {
            techniques.Add(name);
            passes.Add(new int[] { vertexShader, pixelShader });
        }

        #endregion

        #region Writing

        /// <summary>
        /// The effect file: header with a key hashed from the body, the body and the tail.
        /// </summary>
        public byte[] ToArray()
        {
            MemoryStream body = new MemoryStream();
            WriteBody(new BinaryWriter(body));
            byte[] bodyBytes = body.ToArray();

            // FNV-1a over the body, so every distinct effect gets its own cache key.
            uint hash = 2166136261;
            foreach (byte b in bodyBytes)
                hash = (hash ^ b) * 16777619;

            MemoryStream file = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(file);
            writer.Write(Encoding.ASCII.GetBytes("MGFX"));
            writer.Write((byte)11);
            writer.Write((byte)0);
            writer.Write((int)hash);
            writer.Write(bodyBytes);
            writer.Write(Encoding.ASCII.GetBytes("MGFX"));
            return file.ToArray();
        }

        void WriteBody(BinaryWriter writer)
        {
            writer.Write(constantBuffers.Count);
            foreach (ConstantBuffer buffer in constantBuffers)
            {
                writer.Write(buffer.Name);
                writer.Write((short)buffer.Size);
                writer.Write(buffer.Parameters.Count);
                for (int i = 0; i < buffer.Parameters.Count; i++)
                {
                    writer.Write(buffer.Parameters[i]);
                    writer.Write((ushort)buffer.Offsets[i]);
                }
            }

            writer.Write(shaders.Count);
            foreach (Shader shader in shaders)
            {
                writer.Write(shader.IsVertex);
                writer.Write("");
                writer.Write("main");
                byte[] code = Encoding.ASCII.GetBytes(shader.Code);
                writer.Write(code.Length);
                writer.Write(code);

                writer.Write((byte)shader.Samplers.Count);
                for (int i = 0; i < shader.Samplers.Count; i++)
                {
                    writer.Write((byte)0);                          // 2D
                    writer.Write((byte)shader.Samplers[i].Value);   // texture slot
                    writer.Write((byte)shader.Samplers[i].Value);   // sampler slot
                    writer.Write(false);                            // no sampler state of its own
                    writer.Write(shader.Samplers[i].Key);
                    writer.Write((byte)shader.SamplerParameters[i]);
                }

                if (shader.ConstantBuffer < 0)
                {
                    writer.Write((byte)0);
                }
                else
                {
                    writer.Write((byte)1);
                    writer.Write((byte)shader.ConstantBuffer);
                }

                writer.Write((byte)shader.AttributeNames.Count);
                for (int i = 0; i < shader.AttributeNames.Count; i++)
                {
                    writer.Write(shader.AttributeNames[i]);
                    writer.Write((byte)shader.AttributeUsages[i]);
                    writer.Write((byte)shader.AttributeIndices[i]);
                    writer.Write((short)0);
                }
            }

            writer.Write(parameters.Count);
            foreach (Parameter p in parameters)
            {
                WriteParameter(writer, p.Name, p);
            }

            writer.Write(techniques.Count);
            for (int t = 0; t < techniques.Count; t++)
            {
                writer.Write(techniques[t]);
                writer.Write(0);                // annotations
                writer.Write(1);                // passes
                writer.Write("P0");
                writer.Write(0);                // annotations
                writer.Write(passes[t][0]);
                writer.Write(passes[t][1]);
                writer.Write(false);            // blend state
                writer.Write(false);            // depth-stencil state
                writer.Write(false);            // rasterizer state
            }
        }

        /// <summary>
        /// One parameter; an array is written as its element list, each element with the value.
        /// </summary>
        static void WriteParameter(BinaryWriter writer, string name, Parameter p)
        {
            writer.Write(p.Class);
            writer.Write(p.Type);
            writer.Write(name);
            writer.Write("");                   // semantic
            writer.Write(0);                    // annotations
            writer.Write((byte)p.Rows);
            writer.Write((byte)p.Columns);
            if (p.Elements > 0)
            {
                writer.Write(p.Elements);
                Parameter element = new Parameter
                {
                    Class = p.Class,
                    Type = p.Type,
                    Rows = p.Rows,
                    Columns = p.Columns,
                    Value = p.Value,
                };
                for (int i = 0; i < p.Elements; i++)
                    WriteParameter(writer, "", element);
                writer.Write(0);                // struct members
                return;
            }
            writer.Write(0);                    // elements
            writer.Write(0);                    // struct members
            if (p.Value != null)
            {
                foreach (float f in p.Value)
                    writer.Write(f);
            }
        }

        #endregion
    }
}
