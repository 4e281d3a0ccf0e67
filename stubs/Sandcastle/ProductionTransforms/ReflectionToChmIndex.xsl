<?xml version="1.0"?>
<!-- Stand-in for Sandcastle's ReflectionToChmIndex.xsl: the HTML Help index file (sitemap form),
     an entry for each type and member. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html"/>
  <xsl:template match="/">
    <HTML><BODY><UL><xsl:for-each select="//api[@parent and not(starts-with(@id,'AllMembers.'))]"><xsl:sort select="@name"/>
      <LI><OBJECT type="text/sitemap"><param name="Name" value="{@name}"/><param name="Local" value="html/{@file}.htm"/></OBJECT></LI>
    </xsl:for-each></UL></BODY></HTML>
  </xsl:template>
</xsl:stylesheet>
