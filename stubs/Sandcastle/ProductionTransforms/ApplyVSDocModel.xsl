<?xml version="1.0"?>
<!-- Stand-in for Sandcastle's ApplyVSDocModel.xsl: carries the apis through and, when
     IncludeAllMembersTopic is 'true', adds an all-members api for each type, which then holds
     the type's members. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:param name="IncludeAllMembersTopic" select="'false'"/>
  <xsl:template match="@*|node()"><xsl:copy><xsl:apply-templates select="@*|node()"/></xsl:copy></xsl:template>
  <xsl:template match="api[starts-with(@id,'T:')]">
    <xsl:copy-of select="."/>
    <xsl:if test="$IncludeAllMembersTopic='true'"><api id="AllMembers.{@id}" name="{@name} Members" parent="{@id}"/></xsl:if>
  </xsl:template>
  <xsl:template match="api[not(starts-with(@id,'T:'))]/@parent[starts-with(.,'T:')]">
    <xsl:attribute name="parent"><xsl:if test="$IncludeAllMembersTopic='true'">AllMembers.</xsl:if><xsl:value-of select="."/></xsl:attribute>
  </xsl:template>
</xsl:stylesheet>
