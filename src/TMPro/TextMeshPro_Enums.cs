/*
 * Declares shared text types: small enums for caret, masking, tags, sorting, texture mapping and
 * alignment, interfaces for text elements and tweenable values, and plain structs recording page
 * ranges, sprite positions and tag spans by index, length and hash code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace TMPro
{
    public enum CaretPosition { None, Left, Right }


    public enum Compute_DistanceTransform_EventTypes { Processing, Completed }


    public interface ITextElement
    {
        Material sharedMaterial { get; }
        void Rebuild(CanvasUpdate update);
        int GetInstanceID();
    }


    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);
        bool ignoreTimeScale { get; }
        float duration { get; }
        bool ValidTarget();
    }


    public enum MaskingOffsetMode { Percentage, Pixel }


    public enum MaskingTypes { MaskOff = 0, MaskHard = 1, MaskSoft = 2 }    
    
    
    [Serializable]
    public struct TMP_FontWeights
    {
        public TMP_FontAsset regularTypeface;
        public TMP_FontAsset italicTypeface;
    }


    public struct TMP_PageInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public float ascender;
        public float baseLine;
        public float descender;
    }

    
    public struct TMP_SpriteInfo
    {        
        public int spriteIndex;
        public int characterIndex;
        public int vertexIndex;
    }


    public enum TMP_TextElementType { Character, Sprite }


    /// <summary>
    /// Identifies a span of the source text by startIndex and length, plus a hashCode for that
    /// span.
    /// </summary>
    public struct TagAttribute
    {
        public int startIndex;
        public int length;
        public int hashCode;
    }


    /// <summary>
    /// Values are zero or distinct bits, so they can be tested or combined bitwise.
    /// </summary>
    public enum TagType
    {
        None = 0,
        NumericalValue = 1,
        StringValue = 2,
        ColorValue = 4
    }


    public enum TagUnits
    {
        Pixels = 0,
        FontUnits = 1,
        Percentage = 2
    }


    public enum TextRenderFlags { DontRender = 0x0, Render = 0xFF }


    public enum TextureMappingOptions { Character = 0x0, Line = 0x1, Paragraph = 0x2, MatchAspect = 0x3 }


    public enum VertexSortingOrder { Normal = 0, Reverse = 1 }


    /// <summary>
    /// The value fields locate an attribute's value in the text by start and length; valueType
    /// tells how to read it.
    /// </summary>
    public struct XML_TagAttribute
    {
        public int nameHashCode;
        public TagType valueType;
        public int valueStartIndex;
        public int valueLength;
        public int valueHashCode;
    }


    /// <summary>
    /// Horizontal values use bits 0x1 to 0x20, below the vertical values starting at 256, so one of
    /// each can be OR-ed into a single int, e.g. Center|Middle = 514.
    /// </summary>
    public enum _HorizontalAlignmentOptions
    {
        Left = 0x1,
        Center = 0x2,
        Right = 0x4,
        Justified = 0x8,
        Flush = 0x10, 
        Geometry = 0x20
    }


    public enum _VerticalAlignmentOptions { Top = 256, Middle = 512, Bottom = 1024, Baseline = 2048, Geometry = 4096, Capline = 8192 }
}


namespace TMPro.SpriteAssetUtilities
{
    public enum SpriteAssetImportFormats { None = 0, TexturePacker = 1 }
}
